/*
 * Tests for the maintenance repositories: maintenances with their details, SOPs and articles,
 * plans, plan devices, groups and packages. NewMaintenance places each maintenance in the test's
 * unit, system type and model unless a flag nulls one out, so a filter on those three ids selects
 * only the current test's rows. The decoys built in each test usually differ from the wanted rows
 * in one filter value, so each assertion shows what that one filter does. Results are compared
 * through AssertSameIds with the expected entities in the expected order, and a tag from the
 * fixture keeps rows from other tests out of the name filters.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceMainteabces;
using Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans;
using Jalrinix.DeviceManagement.DeviceMainteabces.Groups;
using Jalrinix.DeviceManagement.DeviceMainteabces.Packages;
using Jalrinix.DeviceManagement.DeviceMainteabces.Packagess;
using Volo.Abp.Domain.Entities;
using Xunit;
using static Jalrinix.DeviceManagement.EntityAssert;

namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// Shares the one fixture of this collection with the other repository test classes, without
    /// parallel runs among them.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class MaintenanceTests
    {
        /// <summary>
        /// A fixed start of a month; packages use StartMonth 3, and plan and maintenance times are
        /// minute offsets from it.
        /// </summary>
        private static readonly DateTime FirstOfMarch = new DateTime(2024, 3, 1);
        private readonly DeviceManagementTestFixture _fixture;
        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets its own unit, system type
        /// and model ids.
        /// </summary>
        private readonly Guid _organizationUnitId = Guid.NewGuid();
        private readonly Guid _systemTypeId = Guid.NewGuid();
        private readonly Guid _deviceInstanceModelId = Guid.NewGuid();

        public MaintenanceTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Maintenance_FindAsync_includes_details_by_default_and_lists_combine_filters_oldest_first()
        {
            var tag = _fixture.NewTag();
            // Created at minute 2 but inserted before the minute-1 maintenance, so the
            // oldest-first order has to come from sorting.
            var later = NewMaintenance(tag, 2);
            later.Details.Add(new DeviceMainteabceDetail());
            later.Sops.Add(new DeviceMainteabceSop());
            later.Articles.Add(new DeviceMainteabceArticle());
            var earlier = NewMaintenance(tag, 1);
            // After later and earlier, each decoy fails one filter: name, unit, system type,
            // model, Routine type and Untreated audit state.
            await _fixture.InsertAsync<IDeviceMainteabceRepository, DeviceMainteabce>(
                later, earlier, NewMaintenance("untagged"), NewMaintenance(tag, inUnit: false), NewMaintenance(tag, ofSystemType: false),
                NewMaintenance(tag, ofModel: false), NewMaintenance(tag, type: DeviceMainteabceType.Routine), NewMaintenance(tag, auditState: AuditState.Untreated));

            await _fixture.CallAsync(async (IDeviceMainteabceRepository repository) =>
            {
                // Passing false skips the details; the default call at the next step loads
                // details, SOPs and articles.
                Assert.Empty((await repository.FindAsync(later.Id, false)).Details);
                var found = await repository.FindAsync(later.Id);
                Assert.Single(found.Details);
                Assert.Single(found.Sops);
                Assert.Single(found.Articles);
                // With all six filters only earlier and later remain, oldest first, and the count
                // gives the same two.
                AssertSameIds(await repository.GetListAsync(tag, _organizationUnitId, _systemTypeId, _deviceInstanceModelId, DeviceMainteabceType.Periodic, AuditState.Approved), earlier, later);
                Assert.Equal(2, await repository.GetCountAsync(tag, _organizationUnitId, _systemTypeId, _deviceInstanceModelId, DeviceMainteabceType.Periodic, AuditState.Approved));
                AssertSameIds(await repository.GetListAllAsync(tag, _organizationUnitId, _systemTypeId, _deviceInstanceModelId, DeviceMainteabceType.Periodic, AuditState.Approved), earlier, later);
                // later is Approved yet comes back under the Rejected filter, so given ids win
                // over the audit state.
                AssertSameIds(await repository.GetListAsync(tag, auditState: AuditState.Rejected, ids: [later.Id]), later);
                return true;
            });
        }

        [Fact]
        public async Task Detail_GetListAsync_keeps_one_maintenance_filters_by_device_name_and_pages_highest_sort_first()
        {
            // Sort values differ from insertion order, so the highest-Sort-first result comes from
            // sorting.
            var lowest = new DeviceMainteabceDetail { DeviceName = "x", Sort = 1 };
            var highest = new DeviceMainteabceDetail { DeviceName = "y", Sort = 3 };
            var middle = new DeviceMainteabceDetail { DeviceName = "xy", Sort = 2 };
            var maintenance = new DeviceMainteabce { Details = { lowest, highest, middle } };
            var otherMaintenance = new DeviceMainteabce { Details = { new DeviceMainteabceDetail { DeviceName = "x" } } };
            await _fixture.InsertAsync<IDeviceMainteabceRepository, DeviceMainteabce>(maintenance, otherMaintenance);

            await _fixture.CallAsync(async (IDeviceMainteabceDetailRepository repository) =>
            {
                // The other maintenance's detail named "x" is excluded because the list keeps to
                // one maintenance id.
                AssertSameIds(await repository.GetListAsync(maintenance.Id), highest, middle, lowest);
                // "x" is contained in the names "x" and "xy", giving middle then lowest; skipping
                // one and taking one leaves lowest.
                AssertSameIds(await repository.GetListAsync(maintenance.Id, "x", 1, 1), lowest);
                Assert.Equal(2, await repository.GetCountAsync(maintenance.Id, "x"));
                return true;
            });
        }

        [Fact]
        public async Task Plans_sort_newest_first_given_ids_keep_executing_ones_and_their_devices_to_maintain_list_by_name()
        {
            var tag = _fixture.NewTag();
            // The three plans are created at minutes 0, 1 and 2, and the untagged plan fails the
            // name filter.
            var draft = new DeviceMainteabcePlan { Name = tag + "1", CreationTime = FirstOfMarch };
            var published = new DeviceMainteabcePlan { Name = tag + "2", IsPublish = true, State = DeviceMainteabcePlanState.Published, CreationTime = FirstOfMarch.AddMinutes(1) };
            var executing = new DeviceMainteabcePlan { Name = tag + "3", IsPublish = true, State = DeviceMainteabcePlanState.Executing, CreationTime = FirstOfMarch.AddMinutes(2) };
            await _fixture.InsertAsync<IDeviceMainteabcePlanRepository, DeviceMainteabcePlan>(draft, published, executing, new DeviceMainteabcePlan { Name = "untagged" });
            await _fixture.CallAsync(async (IDeviceMainteabcePlanRepository repository) =>
            {
                AssertSameIds(await repository.GetListAsync(tag, null, null, null), executing, published, draft);
                Assert.Equal(3, await repository.GetCountAsync(tag, null, null, null));
                var minuteOne = FirstOfMarch.AddMinutes(1);
                // Equal begin and end at minute 1 still return the plan stamped exactly then.
                AssertSameIds(await repository.GetListAsync(tag, minuteOne, minuteOne, null), published);
                // The fourth argument set to true keeps the two plans with IsPublish set.
                AssertSameIds(await repository.GetListAsync(tag, null, null, true), executing, published);
                // The draft's State is never set, so its default is expected to match Draft.
                AssertSameIds(await repository.GetListAsync(tag, null, null, null, DeviceMainteabcePlanState.Draft), draft);
                // Only executing comes back: with ids given the Draft filter is not applied, and
                // of the two given ids draft is dropped.
                AssertSameIds(await repository.GetListAsync(tag, null, null, null, DeviceMainteabcePlanState.Draft, [draft.Id, executing.Id]), executing);
                return true;
            });

            // pending's storage place "P1x" differs from the default "P1" used by the others.
            var pending = NewPlanDevice(published, "n1", placeOfStorage: "P1x");
            var completed = NewPlanDevice(published, "n2", completed: true);
            var inExecuting = NewPlanDevice(executing, "n3", completed: true, workCenter: "W2");
            // n0 is not marked for maintenance and n4 belongs to the draft plan; neither is
            // expected in any list below.
            await _fixture.InsertAsync<IDeviceMainteabcePlanDeviceRepository, DeviceMainteabcePlanDevice>(
                completed, pending, NewPlanDevice(published, "n0", isMainteabce: false), inExecuting, NewPlanDevice(draft, "n4"));
            await _fixture.CallAsync(async (IDeviceMainteabcePlanDeviceRepository repository) =>
            {
                // The tag matches the plan names tag+"2" and tag+"3"; devices are listed n1, n2,
                // n3 by device name, whatever the insertion order.
                AssertSameIds(await repository.GetListAsync(tag, null, null, null, null, null, null, null, null), pending, completed, inExecuting);
                AssertSameIds(await repository.GetListAsync(tag + "2", null, null, null, null, null, null, null, null), pending, completed);
                Assert.Equal(2, await repository.GetCountAsync(tag + "2", null, null, null, null, null, null, null));
                var minuteTwo = FirstOfMarch.AddMinutes(2);
                // Only the executing plan was created at minute 2, and only inExecuting belongs to
                // it.
                AssertSameIds(await repository.GetListAsync(tag, minuteTwo, minuteTwo, null, null, null, null, null, null), inExecuting);
                AssertSameIds(await repository.GetListAsync(tag, null, null, "n1", null, null, null, null, null), pending);
                // "N2" equals completed's DeviceCode, the upper-cased device name.
                AssertSameIds(await repository.GetListAsync(tag, null, null, "N2", null, null, null, null, null), completed);
                // Storage place matches exactly, so "P1" does not pick up pending's "P1x".
                AssertSameIds(await repository.GetListAsync(tag, null, null, null, null, "P1", null, null, null), completed, inExecuting);
                AssertSameIds(await repository.GetListAsync(tag, null, null, null, null, null, "W1", null, null), pending, completed);
                // completed and inExecuting were built Completed, so only pending is Pending.
                AssertSameIds(await repository.GetListAsync(tag, null, null, null, null, null, null, DeviceMainteabcePlanDeviceState.Pending, null), pending);
                return true;
            });
        }

        [Fact]
        public async Task Group_GetListAsync_filters_sorts_by_name_and_given_ids_ignores_the_state()
        {
            var tag = _fixture.NewTag();
            // The names end in a, b and c, and the name order a, b, c is the expected list order.
            var disabled = new DeviceMainteabceGroup { Name = tag + "a", OrganizationUnitId = _organizationUnitId, State = DeviceMainteabceGroupState.Disabled };
            var enabled = new DeviceMainteabceGroup { Name = tag + "b", OrganizationUnitId = _organizationUnitId };
            var unitless = new DeviceMainteabceGroup { Name = tag + "c" };
            await _fixture.InsertAsync<IDeviceMainteabceGroupRepository, DeviceMainteabceGroup>(enabled, disabled, unitless, new DeviceMainteabceGroup { Name = "untagged" });

            await _fixture.CallAsync(async (IDeviceMainteabceGroupRepository repository) =>
            {
                // The untagged group fails the name filter; the other three come in name order.
                AssertSameIds(await repository.GetListAsync(tag), disabled, enabled, unitless);
                Assert.Equal(3, await repository.GetCountAsync(tag));
                AssertSameIds(await repository.GetListAsync(tag, _organizationUnitId), disabled, enabled);
                // unitless never had its State set, so its default is expected to count as
                // Enabled.
                AssertSameIds(await repository.GetListAsync(tag, state: DeviceMainteabceGroupState.Enabled), enabled, unitless);
                // The disabled group comes back under the Enabled filter because given ids win
                // over the state.
                AssertSameIds(await repository.GetListAsync(tag, state: DeviceMainteabceGroupState.Enabled, ids: [disabled.Id]), disabled);
                return true;
            });
        }

        [Fact]
        public async Task Package_GetAsync_includes_details_FindAsync_matches_month_and_day_or_week_and_lists_combine_filters_newest_first()
        {
            var tag = _fixture.NewTag();
            var maintenance = NewMaintenance(tag);
            maintenance.Details.Add(new DeviceMainteabceDetail());
            // older keeps the month's first minute and gets day 5; newer gets week 2 and minute 1.
            var older = NewPackage(maintenance, DeviceMainteabcePackageState.InProgress);
            older.Day = 5;
            older.Devices.Add(new DeviceMainteabcePackageDevice());
            var newer = NewPackage(maintenance, DeviceMainteabcePackageState.Completed);
            newer.Week = 2;
            newer.CreationTime = FirstOfMarch.AddMinutes(1);
            // The NotStarted package shares the maintenance; the last four hang on maintenances
            // that each fail one filter.
            await _fixture.InsertAsync<IDeviceMainteabcePackageRepository, DeviceMainteabcePackage>(
                NewPackage(maintenance, DeviceMainteabcePackageState.NotStarted), older, newer, NewPackage(NewMaintenance("untagged")),
                NewPackage(NewMaintenance(tag, inUnit: false)), NewPackage(NewMaintenance(tag, ofSystemType: false)), NewPackage(NewMaintenance(tag, ofModel: false)));

            await _fixture.CallAsync(async (IDeviceMainteabcePackageRepository repository) =>
            {
                // GetAsync loads the package's maintenance with that maintenance's details, and
                // the package's devices.
                var loaded = await repository.GetAsync(older.Id);
                Assert.Equal(maintenance.Id, loaded.Mainteabce.Id);
                Assert.Single(loaded.Mainteabce.Details);
                Assert.Single(loaded.Devices);
                await Assert.ThrowsAsync<EntityNotFoundException>(() => repository.GetAsync(Guid.NewGuid()));
                // Month 3 with day 5 matches older, whose StartMonth is 3 and Day 5.
                Assert.Equal(older.Id, (await repository.FindAsync(maintenance.Id, 3, 5)).Id);
                // Passing day -1 and week 2 finds newer by its Week.
                Assert.Equal(newer.Id, (await repository.FindAsync(maintenance.Id, 3, -1, 2)).Id);
                // Every package starts in month 3, so month 4 finds none.
                Assert.Null(await repository.FindAsync(maintenance.Id, 4));
                DeviceMainteabcePackageState[] started = [DeviceMainteabcePackageState.InProgress, DeviceMainteabcePackageState.Completed];
                // The NotStarted package fails the state filter; newer and older come newest
                // first.
                AssertSameIds(await repository.GetListAsync(tag, started, _organizationUnitId, _systemTypeId, _deviceInstanceModelId), newer, older);
                Assert.Equal(2, await repository.GetCountAsync(tag, started, _organizationUnitId, _systemTypeId, _deviceInstanceModelId));
                return true;
            });
        }

        // The maintenance lies in the test's unit, system type and model unless told otherwise.
        private DeviceMainteabce NewMaintenance(string name, int minute = 0, bool inUnit = true, bool ofSystemType = true, bool ofModel = true,
            DeviceMainteabceType type = DeviceMainteabceType.Periodic, AuditState auditState = AuditState.Approved)
        {
            // A null id here is what the unit, system type and model filters are expected to leave
            // out.
            return new DeviceMainteabce
            {
                Name = name, CreationTime = FirstOfMarch.AddMinutes(minute), Type = type, AuditState = auditState,
                OrganizationUnitId = inUnit ? _organizationUnitId : null,
                SystemTypeId = ofSystemType ? _systemTypeId : null,
                DeviceInstanceModelId = ofModel ? _deviceInstanceModelId : null
            };
        }

        private static DeviceMainteabcePackage NewPackage(DeviceMainteabce maintenance, DeviceMainteabcePackageState state = DeviceMainteabcePackageState.Completed)
        {
            // Every package starts in month 3 at the month's first minute; tests change Day, Week
            // or CreationTime afterwards.
            return new DeviceMainteabcePackage { Mainteabce = maintenance, StartMonth = 3, State = state, CreationTime = FirstOfMarch };
        }

        private static DeviceMainteabcePlanDevice NewPlanDevice(DeviceMainteabcePlan plan, string deviceName, bool completed = false, string placeOfStorage = "P1", string workCenter = "W1", bool isMainteabce = true)
        {
            // DeviceCode is the upper-cased name, so "n2" gets the code "N2"; the state is
            // Completed or Pending by the flag.
            return new DeviceMainteabcePlanDevice
            {
                DeviceMainteabcePlanId = plan.Id, IsMainteabce = isMainteabce, DeviceName = deviceName, DeviceCode = deviceName.ToUpper(),
                PlaceOfStorage = placeOfStorage, WorkCenter = workCenter,
                State = completed ? DeviceMainteabcePlanDeviceState.Completed : DeviceMainteabcePlanDeviceState.Pending
            };
        }
    }
}
