using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core.Exceptions;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceAccessories;
using Jalrinix.DeviceManagement.DeviceCheck;
using Jalrinix.DeviceManagement.Devices;
using Jalrinix.DeviceManagement.ProcessInstances;
using Jalrinix.DeviceManagement.Professions;
using Jalrinix.DeviceManagement.Suppliers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    [Collection(DeviceManagementCollection.Name)]
    public class DeviceTests
    {
        private readonly DeviceManagementTestFixture _fixture;
        private readonly string _tag = Guid.NewGuid().ToString("N")[..8];

        public DeviceTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        private Task<T> Repo<TR, T>(Func<TR, Task<T>> call) =>
            _fixture.InScopeAsync(s => call(s.GetRequiredService<TR>()));

        [Fact]
        public async Task Device_GetListAsync_combines_filters_with_and_pages_and_loads_details()
        {
            var (t, u, o, now) = (_tag, Guid.NewGuid(), Guid.NewGuid(), DateTime.Now);
            var cat = new DeviceCategory { Name = "c" + t };
            var sup = new Supplier { Name = "s" + t };
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(cat);
            await _fixture.InsertAsync<ISupplierRepository, Supplier>(sup);
            Device D(int i, DeviceStatus st, bool linked) => new Device
            {
                Name = "n" + t, Code = t + i, SerialNnumber = "s" + i + t, Status = st, CreationTime = now.AddMinutes(-i),
                CategoryId = linked ? cat.Id : null, SupplierId = linked ? sup.Id : null,
                DutyOfficerId = linked ? u : null, OrganizationUnitId = linked ? o : null
            };
            var d = new[] { D(1, DeviceStatus.Repairing, true), D(2, DeviceStatus.Normal, true), D(3, DeviceStatus.Repairing, false) };
            await _fixture.InsertAsync<IDeviceRepository, Device>(d);
            string Ids(List<Device> l) => string.Join(",", l.Select(x => Array.IndexOf(d.Select(y => y.Id).ToArray(), x.Id)));

            var r = await Repo<IDeviceRepository, object[]>(async x => new object[]
            {
                await x.GetListAsync(t), await x.GetListAsync(t, status: DeviceStatus.Repairing),
                await x.GetListAsync(" ", cat.Id, sup.Id, u, o, status: DeviceStatus.Repairing),
                await x.GetListAsync(t, code: t + 2), await x.GetListAsync(t, code: t),
                await x.GetListAsync(serialNnumber: "s3" + t), await x.GetListAsync(t, maxResultCount: 1, skipCount: 1),
                await x.GetCountAsync(t, cat.Id), await x.GetCountAsync(" ", supplierId: sup.Id, userId: u, orgainzaitionUnitId: o)
            });
            Assert.Equal(new[] { "2,1,0", "2,0", "0", "1", "", "2", "1" }, r.Take(7).Select(l => Ids((List<Device>)l)));
            Assert.Equal(new object[] { 2L, 2L }, r[7..]);
            Assert.Null(((List<Device>)r[0])[1].Category);
            var detailed = (await Repo<IDeviceRepository, List<Device>>(x => x.GetListAsync(t, includeDetails: true)))[1];
            Assert.Equal(("c" + t, "s" + t), (detailed.Category?.Name, detailed.Supplier?.Name));
        }

        [Fact]
        public async Task Category_GetListAsync_filters_name_or_icon_and_direct_children()
        {
            var parent = new DeviceCategory { Name = "b" + _tag };
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(parent, new DeviceCategory { Name = "zz", Icon = _tag });
            var child = new DeviceCategory { Name = "a" + _tag, ParentId = parent.Id };
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(child);
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(new DeviceCategory { Name = "c" + _tag, ParentId = child.Id });

            var r = await Repo<ICategoryRepository, (List<DeviceCategory>, long, List<DeviceCategory>, long)>(async x =>
                (await x.GetListAsync(_tag, sorting: " "), await x.GetCountAsync(_tag), await x.GetListAsync(parentId: parent.Id), await x.GetCountAsync(null, child.Id)));
            Assert.Equal(new[] { "a", "b", "c", "zz" }, r.Item1.Select(c => c.Name.Replace(_tag, "")));
            Assert.Equal(4L, r.Item2);
            Assert.Equal(child.Id, Assert.Single(r.Item3).Id);
            Assert.Equal(1L, r.Item4);
        }

        [Fact]
        public async Task Supplier_GetListAsync_filters_each_field_and_sorts()
        {
            var set = new Action<Supplier, string>[] { (s, v) => s.Name = v, (s, v) => s.Alias = v, (s, v) => s.City = v,
                (s, v) => s.Address = v, (s, v) => s.Contact = v, (s, v) => s.Email = v, (s, v) => s.Description = v };
            var sups = set.Select((f, i) => { var s = new Supplier { Name = "n" + i, IsAbroad = i == 6 }; f(s, "n0" + _tag); return s; }).ToArray();
            await _fixture.InsertAsync<ISupplierRepository, Supplier>(sups.Reverse().ToArray());
            var t = _tag;

            var r = await Repo<ISupplierRepository, List<Supplier>[]>(async x => new[]
            {
                await x.GetListAsync(t), await x.GetListAsync(name: t), await x.GetListAsync(alias: t), await x.GetListAsync(city: t),
                await x.GetListAsync(address: t), await x.GetListAsync(contact: t), await x.GetListAsync(email: t),
                await x.GetListAsync(description: t), await x.GetListAsync(t, isAbroad: true)
            });
            Assert.Equal(sups.Select(s => s.Id), r[0].Select(s => s.Id));
            for (var i = 0; i < 7; i++)
            {
                Assert.Equal(sups[i].Id, Assert.Single(r[i + 1]).Id);
            }

            Assert.Equal(sups[6].Id, Assert.Single(r[8]).Id);
            Assert.Equal(7L, await Repo<ISupplierRepository, long>(x => x.GetCountAsync(t)));
            await Assert.ThrowsAsync<ParseException>(() => Repo<ISupplierRepository, List<Supplier>>(x => x.GetListAsync(t, sorting: "Nope")));
        }

        [Fact]
        public async Task Accessory_GetListByBusinessAsync_matches_both_keys_exactly()
        {
            var a = new DeviceAccessory { EntityTypeName = "T" + _tag, EntityId = "1" };
            await _fixture.InsertAsync<IDeviceAccessoryRepository, DeviceAccessory>(a,
                new DeviceAccessory { EntityTypeName = "T" + _tag, EntityId = "10" }, new DeviceAccessory { EntityTypeName = "U" + _tag, EntityId = "1" });

            var r = await Repo<IDeviceAccessoryRepository, (List<DeviceAccessory>, List<DeviceAccessory>)>(async x =>
                (await x.GetListByBusinessAsync("T" + _tag, "1"), await x.GetListByBusinessAsync("T" + _tag, "2")));
            Assert.Equal(a.Id, Assert.Single(r.Item1).Id);
            Assert.Empty(r.Item2);
        }

        [Fact]
        public async Task CheckPlan_IncludeDetails_loads_details_and_results_only_when_asked()
        {
            var plan = new DeviceCheckPlan { DeviceCheckDetails = { new DeviceCheckDetail() }, DeviceCheckResults = { new DeviceCheckResult() } };
            await _fixture.InsertAsync<IDeviceCheckPlanRepository, DeviceCheckPlan>(plan);
            var detail = new DeviceCheckDetail { DeviceCheckPlanId = plan.Id };
            var result = new DeviceCheckResult { DeviceCheckPlanId = plan.Id };
            await _fixture.InsertAsync<IDeviceCheckDetailRepository, DeviceCheckDetail>(detail);
            await _fixture.InsertAsync<IDeviceCheckResultRepository, DeviceCheckResult>(result);

            Assert.Equal(plan.Id, (await Repo<IDeviceCheckDetailRepository, DeviceCheckDetail>(x => x.GetAsync(detail.Id))).DeviceCheckPlanId);
            Assert.Equal(plan.Id, (await Repo<IDeviceCheckResultRepository, DeviceCheckResult>(x => x.GetAsync(result.Id))).DeviceCheckPlanId);
            foreach (var include in new[] { true, false })
            {
                var p = await Repo<IDeviceCheckPlanRepository, DeviceCheckPlan>(async x =>
                    await (await x.GetQueryableAsync()).IncludeDetails(include).SingleAsync(y => y.Id == plan.Id));
                Assert.Equal(include ? (2, 2) : (0, 0), (p.DeviceCheckDetails.Count, p.DeviceCheckResults.Count));
            }
        }

        [Fact]
        public async Task Profession_GetListAsync_matches_names_inside_filter_and_pages()
        {
            await _fixture.InsertAsync<IProfessionRepository, Profession>(
                new Profession { Name = _tag + "a" }, new Profession { Name = _tag + "b" }, new Profession { Name = _tag + "zz" });
            var f = "x" + _tag + "a" + _tag + "b";

            var r = await Repo<IProfessionRepository, (int, int, int, int, int)>(async x => ((await x.GetListAsync(f)).Count,
                await x.GetCountAsync(f), (await x.GetListAsync(f, 1, 1)).Count, (await x.GetListAsync(f, 2)).Count, (await x.GetListAsync(_tag)).Count));
            Assert.Equal((2, 2, 1, 0, 0), r);
        }

        [Fact]
        public async Task ProcessInstanceRelation_is_stored_found_and_missing_throws()
        {
            var rel = new ProcessInstanceRelation();
            await _fixture.InsertAsync<IProcessInstanceRelationRepository, ProcessInstanceRelation>(rel);

            Assert.Equal(rel.Id, (await Repo<IProcessInstanceRelationRepository, ProcessInstanceRelation>(x => x.FindAsync(rel.Id))).Id);
            Assert.Equal(rel.Id, (await Repo<IProcessInstanceRelationRepository, ProcessInstanceRelation>(x => x.GetAsync(rel.Id))).Id);
            await Assert.ThrowsAsync<EntityNotFoundException>(() =>
                Repo<IProcessInstanceRelationRepository, ProcessInstanceRelation>(x => x.GetAsync(Guid.NewGuid())));
        }
    }
}
