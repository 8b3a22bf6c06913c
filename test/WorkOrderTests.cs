/*
 * Checks the maintenance work order repositories against the shared test database: lookups by id
 * with or without details, filtered and paged lists, counts, per-state statistics, package lists,
 * and work order results with their spare parts. SeedAsync builds eight work orders around a fixed
 * date, choosing begin, end and finish days, states, units and audit records so that each filter
 * picks a known subset. Tests compare the first letters of the returned names as one string, so
 * the expected order reads directly. Guids held in fields keep other tests' rows out of the unit,
 * type and auditor filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.Audits;
using Jalrinix.DeviceManagement.DeviceMainteabces;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    [Collection(DeviceManagementCollection.Name)]
    public class WorkOrderTests
    {
        /// <summary>
        /// Days are counted from this fixed date; ends 30000 days on fall far ahead, while the
        /// others are long past.
        /// </summary>
        private static readonly DateTime FirstOfMarch = new(2021, 3, 1);
        private readonly DeviceManagementTestFixture _fixture;
        /// <summary>
        /// xUnit builds a new instance for every test, so these ids differ between tests and
        /// isolate the filters that use them.
        /// </summary>
        private readonly List<Guid> _organizationUnitIds = [Guid.NewGuid(), Guid.NewGuid()];
        private readonly Guid _systemTypeId = Guid.NewGuid();
        private readonly Guid _deviceInstanceModelId = Guid.NewGuid();
        private readonly Guid _auditorId = Guid.NewGuid();

        public WorkOrderTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// FinishTime stays null when finishDay is not given, which leaves the order unfinished for
        /// the deferred checks.
        /// </summary>
        private static DeviceMainteabceWorkOrder NewWorkOrder(string name, DeviceMainteabce maintenance, int beginDay, int endDay,
            int? finishDay = null, WorkOrderState state = WorkOrderState.Pending, Guid? organizationUnitId = null, Guid? packageId = null) =>
            new()
            {
                WorkOrderName = name, Mainteabce = maintenance, State = state, OrganizationUnitId = organizationUnitId, PackageId = packageId,
                BeginTime = FirstOfMarch.AddDays(beginDay), EndTime = FirstOfMarch.AddDays(endDay),
                FinishTime = finishDay.HasValue ? FirstOfMarch.AddDays(finishDay.Value) : null
            };

        /// <summary>
        /// For names a plus tag followed by d plus tag this gives "ad"; only the first character of
        /// each name counts.
        /// </summary>
        private static string FirstLetters(IEnumerable<DeviceMainteabceWorkOrder> workOrders) =>
            string.Concat(workOrders.Select(workOrder => workOrder.WorkOrderName[0]));

        // Created in this order: a and f are unfinished past their end, b finished in time, c late, others end far ahead.
        // Only a to e have the tag; f and g make three processing; h is in no unit.
        private async Task<DeviceMainteabceWorkOrder[]> SeedAsync(string tag)
        {
            // Only a uses the periodic maintenance with the system type; every other order shares
            // the overhaul with the model id.
            var periodic = new DeviceMainteabce { Type = DeviceMainteabceType.Periodic, SystemTypeId = _systemTypeId };
            var overhaul = new DeviceMainteabce { Type = DeviceMainteabceType.Overhaul, DeviceInstanceModelId = _deviceInstanceModelId };
            var firstUnitId = _organizationUnitIds[0];
            var workOrders = new[]
            {
                NewWorkOrder("a" + tag, periodic, 0, 1, null, WorkOrderState.Processing, firstUnitId),
                NewWorkOrder("b" + tag, overhaul, 1, 5, 2, WorkOrderState.Completed, firstUnitId),
                NewWorkOrder("c" + tag, overhaul, 2, 3, 4, WorkOrderState.Completed, _organizationUnitIds[1]),
                NewWorkOrder("d" + tag, overhaul, 3, 30000, null, WorkOrderState.Auditing, firstUnitId),
                NewWorkOrder("e" + tag, overhaul, 4, 30000, null, WorkOrderState.Pending, firstUnitId),
                NewWorkOrder("f", overhaul, 5, 6, null, WorkOrderState.Processing, firstUnitId),
                NewWorkOrder("g", overhaul, 5, 30000, null, WorkOrderState.Processing, firstUnitId),
                NewWorkOrder("h", overhaul, 5, 30000)
            };
            // a and b are audited by _auditorId, while d's record has another auditor, so d never
            // matches the auditor filter or counts as audited.
            workOrders[0].AuditRecords.Add(new() { AuditorId = _auditorId });
            workOrders[1].AuditRecords.Add(new() { AuditorId = _auditorId });
            // Only b gets one row in each detail collection, which the detail-loading test counts.
            workOrders[1].DeviceMainteabceWorkOrderTeamworkers.Add(new());
            workOrders[1].Articles.Add(new());
            workOrders[1].Devices.Add(new());
            workOrders[3].AuditRecords.Add(new() { AuditorId = Guid.NewGuid() });
            await _fixture.InsertAsync<IDeviceMainteabceWorkOrderRepository, DeviceMainteabceWorkOrder>(workOrders);
            return workOrders;
        }

        [Fact]
        public async Task FindAsync_and_GetListByIdsAsync_load_details_as_asked_and_an_unknown_id_finds_null()
        {
            var workOrders = await SeedAsync(_fixture.NewTag());

            // FindAsync loads the maintenance and all four collections unless told not to, and b
            // has one of each.
            var withDetails = await _fixture.CallAsync((IDeviceMainteabceWorkOrderRepository repository) => repository.FindAsync(workOrders[1].Id));
            Assert.NotNull(withDetails.Mainteabce);
            Assert.Single(withDetails.DeviceMainteabceWorkOrderTeamworkers);
            Assert.Single(withDetails.Articles);
            Assert.Single(withDetails.AuditRecords);
            Assert.Single(withDetails.Devices);
            // Passing false leaves the Mainteabce navigation unloaded.
            var withoutDetails = await _fixture.CallAsync((IDeviceMainteabceWorkOrderRepository repository) => repository.FindAsync(workOrders[1].Id, false));
            Assert.Null(withoutDetails.Mainteabce);
            Assert.Null(await _fixture.CallAsync((IDeviceMainteabceWorkOrderRepository repository) => repository.FindAsync(Guid.NewGuid())));

            var listedByIds = await _fixture.CallAsync((IDeviceMainteabceWorkOrderRepository repository) =>
                repository.GetListByIdsAsync([workOrders[0].Id, workOrders[3].Id], true));
            // The result is sorted by name first, because only which orders come back is checked
            // here, not the repository's order.
            Assert.Equal("ad", FirstLetters(listedByIds.OrderBy(workOrder => workOrder.WorkOrderName)));
            Assert.All(listedByIds, workOrder => Assert.NotNull(workOrder.Mainteabce));
        }

        [Fact]
        public async Task GetListAsync_and_GetCountAsync_apply_each_filter_and_the_list_pages_newest_first()
        {
            var tag = _fixture.NewTag();
            var workOrders = await SeedAsync(tag);

            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IDeviceMainteabceWorkOrderRepository>();
                // h has no unit, so the two units give a to g, in the reverse of the seeding
                // order, even though f and g begin on the same day.
                Assert.Equal("gfedcba", FirstLetters(await repository.GetListAsync(organizationUnitIds: _organizationUnitIds)));
                // The tag narrows the list to a to e, listed as edcba; skipping 1 and taking 2
                // leaves d and c.
                Assert.Equal("dc", FirstLetters(await repository.GetListAsync(tag, skipCount: 1, maxResultCount: 2)));
                // Among the tagged orders, e is the only Pending one and a the only Processing
                // one.
                Assert.Equal("ea", FirstLetters(await repository.GetListAsync(tag, states: [WorkOrderState.Pending, WorkOrderState.Processing])));
                Assert.Equal("a", FirstLetters(await repository.GetListAsync(tag, deviceMainteabceType: DeviceMainteabceType.Periodic)));
                Assert.Equal("ba", FirstLetters(await repository.GetListAsync(tag, auditor: _auditorId)));
                // Without the tag, the fresh system type id still matches only a.
                Assert.Equal("a", FirstLetters(await repository.GetListAsync(systemTypeId: _systemTypeId)));
                // The model id belongs to the overhaul, so every order but a comes back, h
                // included, since no unit filter applies.
                Assert.Equal("hgfedcb", FirstLetters(await repository.GetListAsync(deviceInstanceModelId: _deviceInstanceModelId)));
                // Only b and c begin on day 1 or 2, so both bounds include their day; a, beginning
                // on day 0 and ending on day 1, is left out.
                Assert.Equal("cb", FirstLetters(await repository.GetListAsync(tag, beginDate: FirstOfMarch.AddDays(1), endDate: FirstOfMarch.AddDays(2))));
                // c finished on day 4 after ending on day 3, and a is unfinished past its end on
                // day 1.
                Assert.Equal("ca", FirstLetters(await repository.GetListAsync(tag, isDeferred: true)));
                // b finished on day 2 before its end on day 5, while d and e end 30000 days on, so
                // none of them is deferred.
                Assert.Equal("edb", FirstLetters(await repository.GetListAsync(tag, isDeferred: false)));
                Assert.Equal("db", FirstLetters(await repository.GetListAsync(ids: [workOrders[1].Id, workOrders[3].Id])));
                // GetCountAsync hands its arguments on in its own order.
                Assert.Equal(1, await repository.GetCountAsync(tag, auditor: _auditorId, beginDate: FirstOfMarch.AddDays(1)));
                // The count of 1 above comes from the auditor leaving a and b and the begin date
                // from day 1 dropping a.
                return true;
            });
        }

        [Fact]
        public async Task StatisticsAsync_counts_each_state_the_auditors_audits_and_the_deferred_ones()
        {
            await SeedAsync(_fixture.NewTag());

            // Only the auditor and the units are passed, so h, which is in no unit, is left out of
            // every figure.
            var statistics = await _fixture.CallAsync((IDeviceMainteabceWorkOrderRepository repository) =>
                repository.StatisticsAsync(_auditorId, organizationUnitIds: _organizationUnitIds));

            // Traced from the seed: a to g make 7; b and c are completed; d is auditing; a and b
            // carry _auditorId's audits; e is pending; a, f and g are processing; c finished late;
            // a and f are unfinished past their end.
            var expected = new WorkOrderStatisticsData
            {
                TotalCount = 7, Completed = 2, Auditing = 1, Audited = 2, Pending = 1, Processing = 3, DeferredCompleted = 1, DeferredUnfinished = 2
            };
            // Assert.Equivalent compares the statistics member by member, not by reference.
            Assert.Equivalent(expected, statistics);
        }

        [Fact]
        public async Task GetListByPackageAsync_gives_the_package_by_begin_time_then_name()
        {
            var packageId = Guid.NewGuid();
            var maintenance = new DeviceMainteabce();
            // y begins a day before x and a, which tie and go by name; w is in another package.
            await _fixture.InsertAsync<IDeviceMainteabceWorkOrderRepository, DeviceMainteabceWorkOrder>(
                NewWorkOrder("x", maintenance, 1, 2, packageId: packageId),
                NewWorkOrder("y", maintenance, 0, 2, packageId: packageId),
                NewWorkOrder("a", maintenance, 1, 2, packageId: packageId),
                NewWorkOrder("w", maintenance, 0, 2, packageId: Guid.NewGuid()));

            var workOrders = await _fixture.CallAsync((IDeviceMainteabceWorkOrderRepository repository) => repository.GetListByPackageAsync(packageId));

            // y begins on day 0, while a and x both begin on day 1 and follow by name; w's other
            // package keeps it out.
            Assert.Equal("yax", FirstLetters(workOrders));
        }

        [Fact]
        public async Task ResultRepository_lists_results_with_spare_parts_and_only_untreated_ones_as_pending()
        {
            var workOrderId = Guid.NewGuid();
            // All three results share one work order but differ in audit state and in spare part
            // count: 2, 1 and 0.
            var untreated = new DeviceMainteabceWorkOrderResult { WorkOrderId = workOrderId, AuditState = AuditState.Untreated };
            var approved = new DeviceMainteabceWorkOrderResult { WorkOrderId = workOrderId, AuditState = AuditState.Approved };
            var rejected = new DeviceMainteabceWorkOrderResult { WorkOrderId = workOrderId, AuditState = AuditState.Rejected };
            untreated.SpareParts.Add(new());
            untreated.SpareParts.Add(new());
            approved.SpareParts.Add(new());
            await _fixture.InsertAsync<IDeviceMainteabceWorkOrderResultRepository, DeviceMainteabceWorkOrderResult>(untreated, approved, rejected);

            var results = await _fixture.CallAsync((IDeviceMainteabceWorkOrderResultRepository repository) => repository.GetListAsync(workOrderId));
            // The counts are sorted before comparing, so this checks that each result comes back
            // with its spare parts loaded, not the order of the results.
            Assert.Equal(new[] { 0, 1, 2 }, results.Select(result => result.SpareParts.Count).OrderBy(count => count));
            // Only the untreated result is pending; the approved and rejected ones are not.
            var pending = Assert.Single(await _fixture.CallAsync((IDeviceMainteabceWorkOrderResultRepository repository) => repository.GetPendingAsync(workOrderId)));
            Assert.Equal(2, pending.SpareParts.Count);
            // An unknown work order gives empty lists, not null, from both methods.
            Assert.Empty(await _fixture.CallAsync((IDeviceMainteabceWorkOrderResultRepository repository) => repository.GetListAsync(Guid.NewGuid())));
            Assert.Empty(await _fixture.CallAsync((IDeviceMainteabceWorkOrderResultRepository repository) => repository.GetPendingAsync(Guid.NewGuid())));
        }
    }
}
