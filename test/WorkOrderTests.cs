using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.Audits;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    [Collection(DeviceManagementCollection.Name)]
    public class WorkOrderTests
    {
        private static readonly DateTime T = new DateTime(2021, 3, 1, 8, 0, 0);
        private readonly DeviceManagementTestFixture _fixture;

        public WorkOrderTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        private Task<T1> Q<T1>(Func<IDeviceMainteabceWorkOrderRepository, Task<T1>> call) =>
            _fixture.InScopeAsync(s => call(s.GetRequiredService<IDeviceMainteabceWorkOrderRepository>()));

        private async Task<string> L(Func<IDeviceMainteabceWorkOrderRepository, Task<List<DeviceMainteabceWorkOrder>>> call) =>
            string.Concat((await Q(call)).Select(x => x.WorkOrderName[0]));

        private static DeviceMainteabceWorkOrder W(string name, DeviceMainteabce m, WorkOrderState state, int day,
            int endDay, int? finishDay, Guid org, Guid? package = null) => new DeviceMainteabceWorkOrder
            {
                WorkOrderName = name, Mainteabce = m, State = state, BeginTime = T.AddDays(day), EndTime = T.AddDays(endDay),
                FinishTime = finishDay.HasValue ? T.AddDays(finishDay.Value) : null, OrganizationUnitId = org,
                PackageId = package, CreationTime = T.AddMinutes(day)
            };

        // a: processing, late and unfinished; b: completed in time, audited; c: completed late (org2);
        // d: auditing, audited by someone else; e: pending. a has m1, the others m2.
        private async Task<(DeviceMainteabceWorkOrder[] w, List<Guid> orgs, Guid sys, Guid model, Guid auditor, string tag)> SeedAsync()
        {
            var tag = Guid.NewGuid().ToString("N")[..8];
            Guid org = Guid.NewGuid(), org2 = Guid.NewGuid(), sys = Guid.NewGuid(), model = Guid.NewGuid(), auditor = Guid.NewGuid();
            var m1 = new DeviceMainteabce { Name = tag, Type = DeviceMainteabceType.Periodic, SystemTypeId = sys };
            var m2 = new DeviceMainteabce { Name = tag, Type = DeviceMainteabceType.Overhaul, DeviceInstanceModelId = model };
            var w = new[]
            {
                W("a" + tag, m1, WorkOrderState.Processing, 0, 1, null, org),
                W("b" + tag, m2, WorkOrderState.Completed, 1, 5, 2, org),
                W("c" + tag, m2, WorkOrderState.Completed, 2, 3, 4, org2),
                W("d" + tag, m2, WorkOrderState.Auditing, 3, 30000, null, org),
                W("e" + tag, m2, WorkOrderState.Pending, 4, 30000, null, org)
            };
            w[1].AuditRecords.Add(new AuditRecord { AuditorId = auditor });
            w[3].AuditRecords.Add(new AuditRecord { AuditorId = Guid.NewGuid() });
            await _fixture.InsertAsync<IDeviceMainteabceWorkOrderRepository, DeviceMainteabceWorkOrder>(w);
            return (w, new List<Guid> { org, org2 }, sys, model, auditor, tag);
        }

        [Fact]
        public async Task FindAsync_loads_details_unless_false_and_gives_null_for_unknown()
        {
            var w = W("f", new DeviceMainteabce { Name = "m" }, WorkOrderState.Pending, 0, 1, null, Guid.NewGuid());
            w.DeviceMainteabceWorkOrderTeamworkers.Add(new DeviceMainteabceWorkOrderTeamworker());
            w.Articles.Add(new DeviceMainteabceWorkOrderArticle());
            w.AuditRecords.Add(new AuditRecord { AuditorId = Guid.NewGuid() });
            w.Devices.Add(new DeviceMainteabceWorkOrderDevice());
            await _fixture.InsertAsync<IDeviceMainteabceWorkOrderRepository, DeviceMainteabceWorkOrder>(w);

            var full = await Q(r => r.FindAsync(w.Id));
            Assert.Equal("m", full.Mainteabce.Name);
            Assert.Single(full.DeviceMainteabceWorkOrderTeamworkers);
            Assert.Single(full.Articles);
            Assert.Single(full.AuditRecords);
            Assert.Single(full.Devices);
            var flat = await Q(r => r.FindAsync(w.Id, false));
            Assert.Null(flat.Mainteabce);
            Assert.Empty(flat.AuditRecords);
            Assert.Empty(flat.Devices);
            Assert.Null(await Q(r => r.FindAsync(Guid.NewGuid())));
        }

        [Fact]
        public async Task GetListAsync_and_GetCountAsync_combine_each_filter()
        {
            var (w, orgs, sys, model, auditor, tag) = await SeedAsync();
            Assert.Equal("edcba", await L(r => r.GetListAsync(organizationUnitIds: orgs)));
            Assert.Equal("dc", await L(r => r.GetListAsync(organizationUnitIds: orgs, skipCount: 1, maxResultCount: 2)));
            Assert.Equal("ea", await L(r => r.GetListAsync(states: new[] { WorkOrderState.Pending, WorkOrderState.Processing }, organizationUnitIds: orgs)));
            Assert.Equal("a", await L(r => r.GetListAsync(deviceMainteabceType: DeviceMainteabceType.Periodic, organizationUnitIds: orgs)));
            Assert.Equal("c", await L(r => r.GetListAsync(organizationUnitIds: new List<Guid> { orgs[1] })));
            Assert.Equal("b", await L(r => r.GetListAsync(organizationUnitIds: orgs, auditor: auditor)));
            Assert.Equal("a", await L(r => r.GetListAsync(systemTypeId: sys)));
            Assert.Equal("edcb", await L(r => r.GetListAsync(deviceInstanceModelId: model)));
            Assert.Equal("cb", await L(r => r.GetListAsync(organizationUnitIds: orgs, beginDate: T.AddDays(1), endDate: T.AddDays(2))));
            Assert.Equal("ca", await L(r => r.GetListAsync(organizationUnitIds: orgs, isDeferred: true)));
            Assert.Equal("edb", await L(r => r.GetListAsync(organizationUnitIds: orgs, isDeferred: false)));
            Assert.Equal("db", await L(r => r.GetListAsync(ids: new List<Guid> { w[1].Id, w[3].Id })));
            Assert.Equal("c", await L(r => r.GetListAsync("c" + tag)));
            Assert.Equal(5, await Q(r => r.GetCountAsync(organizationUnitIds: orgs)));
            Assert.Equal(2, await Q(r => r.GetCountAsync(organizationUnitIds: orgs, isDeferred: true)));
            Assert.Equal(1, await Q(r => r.GetCountAsync(organizationUnitIds: orgs, auditor: auditor, beginDate: T.AddDays(1))));
        }

        [Fact]
        public async Task StatisticsAsync_counts_each_figure_over_the_filtered_set()
        {
            var (_, orgs, _, _, auditor, _) = await SeedAsync();
            var s = await Q(r => r.StatisticsAsync(auditor, organizationUnitIds: orgs));
            Assert.Equal((5, 2, 1, 1, 1, 1, 1, 1), (s.TotalCount, s.Completed, s.Auditing, s.Audited, s.Pending, s.Processing, s.DeferredCompleted, s.DeferredUnfinished));
            s = await Q(r => r.StatisticsAsync(auditor, deviceMainteabceType: DeviceMainteabceType.Overhaul, organizationUnitIds: orgs, beginDate: T.AddDays(2)));
            Assert.Equal((3, 1, 1, 0, 1, 0, 1, 0), (s.TotalCount, s.Completed, s.Auditing, s.Audited, s.Pending, s.Processing, s.DeferredCompleted, s.DeferredUnfinished));
        }

        [Fact]
        public async Task GetListByPackageAsync_orders_by_BeginTime_then_name_and_GetListByIdsAsync_keeps_ids()
        {
            Guid p = Guid.NewGuid(), org = Guid.NewGuid();
            var m = new DeviceMainteabce();
            var w = new[]
            {
                W("x", m, 0, 1, 2, null, org, p), W("y", m, 0, 0, 2, null, org, p),
                W("z", m, 0, 1, 2, null, org, p), W("w", m, 0, 0, 2, null, org, Guid.NewGuid())
            };
            w[2].WorkOrderName = "a";
            await _fixture.InsertAsync<IDeviceMainteabceWorkOrderRepository, DeviceMainteabceWorkOrder>(w);
            Assert.Equal("yax", await L(r => r.GetListByPackageAsync(p)));
            var byIds = await Q(r => r.GetListByIdsAsync(new[] { w[0].Id, w[3].Id }, true));
            Assert.Equal(new[] { "w", "x" }, byIds.Select(x => x.WorkOrderName).OrderBy(n => n));
            Assert.All(byIds, x => Assert.NotNull(x.Mainteabce));
        }

        [Fact]
        public async Task Result_repository_lists_with_spare_parts_and_pending_only_untreated()
        {
            var workOrderId = Guid.NewGuid();
            DeviceMainteabceWorkOrderResult R(AuditState state, int parts)
            {
                var r = new DeviceMainteabceWorkOrderResult { WorkOrderId = workOrderId, AuditState = state };
                for (var i = 0; i < parts; i++) r.SpareParts.Add(new DeviceMainteabceWorkOrderResultSparePart());
                return r;
            }

            await _fixture.InsertAsync<IDeviceMainteabceWorkOrderResultRepository, DeviceMainteabceWorkOrderResult>(
                R(AuditState.Untreated, 2), R(AuditState.Approved, 1), R(AuditState.Rejected, 0));
            Task<List<DeviceMainteabceWorkOrderResult>> Get(Func<IDeviceMainteabceWorkOrderResultRepository, Task<List<DeviceMainteabceWorkOrderResult>>> call) =>
                _fixture.InScopeAsync(s => call(s.GetRequiredService<IDeviceMainteabceWorkOrderResultRepository>()));

            var all = await Get(r => r.GetListAsync(workOrderId, CancellationToken.None));
            Assert.Equal(new[] { 0, 1, 2 }, all.Select(x => x.SpareParts.Count).OrderBy(n => n));
            var pending = Assert.Single(await Get(r => r.GetPendingAsync(workOrderId)));
            Assert.Equal((AuditState.Untreated, 2), (pending.AuditState, pending.SpareParts.Count));
            Assert.Empty(await Get(r => r.GetListAsync(Guid.NewGuid(), CancellationToken.None)));
            Assert.Empty(await Get(r => r.GetPendingAsync(Guid.NewGuid())));
        }
    }
}
