/*
 * Checks the device, category, supplier, accessory, check plan and profession repositories against
 * the shared database. Each test stores rows through the fixture, then lists or counts them in a
 * new DI scope, and asserts which rows come back and in what order. A per-test tag placed in
 * names, codes or other fields keeps rows from other tests out of the filters.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceAccessories;
using Jalrinix.DeviceManagement.DeviceCheck;
using Jalrinix.DeviceManagement.Devices;
using Jalrinix.DeviceManagement.Professions;
using Jalrinix.DeviceManagement.Suppliers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Jalrinix.DeviceManagement.EntityAssert;

namespace Jalrinix.DeviceManagement
{
    [Collection(DeviceManagementCollection.Name)]
    public class DeviceTests
    {
        private readonly DeviceManagementTestFixture _fixture;

        public DeviceTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Device_lists_and_counts_combine_the_filters_and_the_list_pages_oldest_first()
        {
            var tag = _fixture.NewTag();
            var dutyOfficerId = Guid.NewGuid();
            var organizationUnitId = Guid.NewGuid();
            var category = new DeviceCategory { Name = "c" + tag };
            var supplier = new Supplier { Name = "s" + tag };
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(category);
            await _fixture.InsertAsync<ISupplierRepository, Supplier>(supplier);

            // CreationTime is Now minus the number in minutes, so device 1 is the newest and
            // device 3 the oldest, and AbpDbContext keeps this non-default value.
            Device NewDevice(int number, DeviceStatus status, bool linked)
            {
                return new Device
                {
                    Name = "n" + tag, Code = tag + number, SerialNnumber = "s" + number + tag, Status = status,
                    CreationTime = DateTime.Now.AddMinutes(-number), CategoryId = linked ? category.Id : null,
                    SupplierId = linked ? supplier.Id : null, DutyOfficerId = linked ? dutyOfficerId : null,
                    OrganizationUnitId = linked ? organizationUnitId : null
                };
            }

            // Stored newest first; only the first two are linked.
            var repairing = NewDevice(1, DeviceStatus.Repairing, true);
            var normal = NewDevice(2, DeviceStatus.Normal, true);
            var unlinked = NewDevice(3, DeviceStatus.Repairing, false);
            await _fixture.InsertAsync<IDeviceRepository, Device>(repairing, normal, unlinked);

            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IDeviceRepository>();
                // The list comes back unlinked, normal, repairing, which is oldest first.
                var devices = await repository.GetListAsync(tag);
                AssertSameIds(devices, unlinked, normal, repairing);
                // Without details, Category stays null even for the linked device at index 1,
                // because this scope's DbContext never tracked the category.
                Assert.Null(devices[1].Category);
                AssertSameIds(await repository.GetListAsync(tag, status: DeviceStatus.Repairing), unlinked, repairing);
                // A filter of one space still returns a row, so a blank filter is expected to be
                // skipped; the ids and the status then leave only repairing.
                AssertSameIds(await repository.GetListAsync(" ", category.Id, supplier.Id, dutyOfficerId, organizationUnitId, status: DeviceStatus.Repairing), repairing);
                AssertSameIds(await repository.GetListAsync(tag, code: tag + 2), normal);
                // The tag begins every code here yet finds none, so the code is expected to match
                // the whole value.
                Assert.Empty(await repository.GetListAsync(tag, code: tag));
                AssertSameIds(await repository.GetListAsync(serialNnumber: "s3" + tag), unlinked);
                // Skipping one of the three oldest-first rows and taking one leaves normal.
                AssertSameIds(await repository.GetListAsync(tag, maxResultCount: 1, skipCount: 1), normal);
                // Only repairing and normal carry the category, which gives 2, and the count is a
                // long.
                Assert.Equal(2L, await repository.GetCountAsync(tag, category.Id));
                return true;
            });

            // A new scope again, so the Category and Supplier read below can only come from
            // includeDetails.
            var detailed = await _fixture.CallAsync((IDeviceRepository repository) => repository.GetListAsync(tag, includeDetails: true));
            Assert.Equal("c" + tag, detailed[1].Category.Name);
            Assert.Equal("s" + tag, detailed[1].Supplier.Name);
        }

        [Fact]
        public async Task Category_lists_and_counts_match_name_or_icon_and_direct_children_sorted_by_name()
        {
            var tag = _fixture.NewTag();
            // Stored out of name order, plus a grandchild and a row without the tag.
            var parent = new DeviceCategory { Name = "b" + tag };
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(parent, new DeviceCategory { Name = "zz", Icon = tag },
                new DeviceCategory { Name = "a" });
            // child is built after parent is stored because it takes parent.Id, and the grandchild
            // in turn waits for child.
            var child = new DeviceCategory { Name = "a" + tag, ParentId = parent.Id };
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(child);
            await _fixture.InsertAsync<ICategoryRepository, DeviceCategory>(new DeviceCategory { Name = "c" + tag, ParentId = child.Id });

            // A sorting of one space still gives name order. "zz" is listed through its icon, and
            // "a" lacks the tag, so it is left out.
            var categories = await _fixture.CallAsync((ICategoryRepository repository) => repository.GetListAsync(tag, sorting: " "));
            Assert.Equal(new[] { "a" + tag, "b" + tag, "c" + tag, "zz" }, categories.Select(category => category.Name));
            Assert.Equal(4L, await _fixture.CallAsync((ICategoryRepository repository) => repository.GetCountAsync(tag)));
            // The grandchild names child as its parent, so only child comes back: the expected
            // matches are direct children only.
            AssertSameIds(await _fixture.CallAsync((ICategoryRepository repository) => repository.GetListAsync(parentId: parent.Id)), child);
        }

        [Fact]
        public async Task Supplier_lists_and_counts_filter_by_each_field_sorted_by_name()
        {
            var tag = _fixture.NewTag();
            // The tag in one field of each but the last; stored against name order.
            var byName = new Supplier { Name = "n0" + tag };
            var byAlias = new Supplier { Name = "n1", Alias = tag };
            var byCity = new Supplier { Name = "n2", City = tag };
            var byAddress = new Supplier { Name = "n3", Address = tag };
            var byContact = new Supplier { Name = "n4", Contact = tag };
            var byEmail = new Supplier { Name = "n5", Email = tag };
            var byDescription = new Supplier { Name = "n6", Description = tag, IsAbroad = true };
            await _fixture.InsertAsync<ISupplierRepository, Supplier>(byDescription, byEmail, byContact, byAddress, byCity, byAlias, byName,
                new Supplier { Name = "n7" });

            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<ISupplierRepository>();
                // Each row holds the tag in one field only, so the general filter is expected to
                // search all seven fields. Rows come back in name order n0 to n6, though stored
                // from n6 down, and n7 has no tag.
                AssertSameIds(await repository.GetListAsync(tag), byName, byAlias, byCity, byAddress, byContact, byEmail, byDescription);
                AssertSameIds(await repository.GetListAsync(name: tag), byName);
                AssertSameIds(await repository.GetListAsync(alias: tag), byAlias);
                AssertSameIds(await repository.GetListAsync(city: tag), byCity);
                AssertSameIds(await repository.GetListAsync(address: tag), byAddress);
                AssertSameIds(await repository.GetListAsync(contact: tag), byContact);
                AssertSameIds(await repository.GetListAsync(email: tag), byEmail);
                AssertSameIds(await repository.GetListAsync(description: tag), byDescription);
                // Only byDescription has IsAbroad set, so adding that flag to the tag filter
                // leaves just that row.
                AssertSameIds(await repository.GetListAsync(tag, isAbroad: true), byDescription);
                Assert.Equal(7L, await repository.GetCountAsync(tag));
                return true;
            });
        }

        [Fact]
        public async Task Accessory_GetListByBusinessAsync_matches_type_and_id_exactly()
        {
            var tag = _fixture.NewTag();
            var accessory = new DeviceAccessory { EntityTypeName = "T" + tag, EntityId = "1" };
            await _fixture.InsertAsync<IDeviceAccessoryRepository, DeviceAccessory>(accessory,
                new DeviceAccessory { EntityTypeName = "T" + tag, EntityId = "10" },
                new DeviceAccessory { EntityTypeName = "U" + tag, EntityId = "1" });

            // The entity id "10" contains "1", and "U" + tag differs only in its first letter;
            // both are left out, so type and id must match exactly.
            AssertSameIds(await _fixture.CallAsync((IDeviceAccessoryRepository repository) => repository.GetListByBusinessAsync("T" + tag, "1")), accessory);
            Assert.Empty(await _fixture.CallAsync((IDeviceAccessoryRepository repository) => repository.GetListByBusinessAsync("T" + tag, "2")));
        }

        [Fact]
        public async Task CheckPlan_IncludeDetails_loads_details_and_results_only_when_asked()
        {
            var plan = new DeviceCheckPlan { DeviceCheckDetails = { new(), new() }, DeviceCheckResults = { new(), new() } };
            await _fixture.InsertAsync<IDeviceCheckPlanRepository, DeviceCheckPlan>(plan);

            // Each pass runs in its own scope, so the false pass cannot see children tracked by
            // the true pass.
            foreach (var include in new[] { true, false })
            {
                var loaded = await _fixture.CallAsync(async (IDeviceCheckPlanRepository repository) =>
                    await (await repository.GetQueryableAsync()).IncludeDetails(include).SingleAsync(found => found.Id == plan.Id));
                Assert.Equal(include ? 2 : 0, loaded.DeviceCheckDetails.Count);
                Assert.Equal(include ? 2 : 0, loaded.DeviceCheckResults.Count);
            }
        }

        [Fact]
        public async Task Profession_lists_and_counts_match_names_inside_the_filter_and_page()
        {
            var tag = _fixture.NewTag();
            await _fixture.InsertAsync<IProfessionRepository, Profession>(
                new Profession { Name = tag + "a" }, new Profession { Name = tag + "b" }, new Profession { Name = tag + "zz" });
            // Holds the first two names, not the third.
            var filter = "x" + tag + "a" + tag + "b";

            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IProfessionRepository>();
                // The name is searched for inside the filter. "x"+tag+"a"+tag+"b" holds tag+"a"
                // and tag+"b" but not tag+"zz", which gives 2.
                Assert.Equal(2, (await repository.GetListAsync(filter)).Count);
                Assert.Equal(2, await repository.GetCountAsync(filter));
                // A second argument of 2 is expected to leave none of the two matches.
                Assert.Empty(await repository.GetListAsync(filter, 2));
                // The bare tag holds no whole name, since every name is the tag plus a suffix, so
                // nothing matches.
                Assert.Empty(await repository.GetListAsync(tag));
                return true;
            });
        }
    }
}
