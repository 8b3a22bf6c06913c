/*
 * Integration tests for the failure-tracking repositories: failure loggings, device–mode links,
 * failure modes, reasons with their measures, and fault reviews. Each test builds entities in
 * memory, stores them through the shared fixture's InsertAsync, then runs queries inside CallAsync
 * against the same store. Results are read back by the creation minute through AssertMinutes,
 * which checks which rows came back and in what order. A fresh tag or new Guids set on every row
 * keep each test's filters from matching rows left by other tests in the shared database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceFailures;
using Jalrinix.DeviceManagement.FailureModes;
using Jalrinix.DeviceManagement.FaultReviewing;
using Jalrinix.DeviceManagement.RiskRanks;
using Volo.Abp.Domain.Entities.Auditing;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// xUnit gives every class marked with this collection name one shared fixture instance and
    /// does not run those classes in parallel with each other.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class FailureTests
    {
        /// <summary>
        /// Creation times are this midnight plus a few minutes, so the Minute of each stored row
        /// gives back its offset; offsets must stay under 60 to stay distinct.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;
        private readonly DeviceManagementTestFixture _fixture;

        public FailureTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Joins the minutes in returned order, so both membership and order are checked; rows at
        /// Today+2 and Today+4 give "2,4", and an empty result gives "".
        /// </summary>
        private static void AssertMinutes(string expectedMinutes, IEnumerable<IHasCreationTime> entities) =>
            Assert.Equal(expectedMinutes, string.Join(",", entities.Select(entity => entity.CreationTime.Minute)));

        [Fact]
        public async Task DeviceFailureLogging_queries_combine_the_given_filters_oldest_first()
        {
            // DeviceCode becomes tag plus the minute, for example tag+"3", so one device code
            // picks out exactly one row.
            var tag = _fixture.NewTag();
            var deviceId = Guid.NewGuid();
            var modeCode = "M" + tag;
            DeviceFailureLogging NewLogging(int minute, string failureModeCode) =>
                new() { DeviceId = deviceId, DeviceCode = tag + minute, FailureModeCode = failureModeCode, CreationTime = Today.AddMinutes(minute) };
            // Stored out of order; 1 has no mode code, 2 is reviewed, 3 a blank code and another reason.
            var loggings = new[] { NewLogging(4, modeCode), NewLogging(1, null), NewLogging(2, modeCode), NewLogging(3, "") };
            loggings[2].IsReviewed = true;
            loggings[3].ReasonType = FailureReasonType.Other;
            await _fixture.InsertAsync<IDeviceFailureLoggingRepository, DeviceFailureLogging>(loggings);

            await _fixture.CallAsync(async (IDeviceFailureLoggingRepository repository) =>
            {
                // The first positional argument is expected to match FailureModeCode here and
                // DeviceCode at the tag+3 query; minute 2 drops out as reviewed, and 1 and 3 lack
                // modeCode.
                AssertMinutes("4", await repository.GetListAsync(modeCode, isReviewed: false));
                // No logging has an order id, so a random one matches nothing even though modeCode
                // matches two rows.
                Assert.Empty(await repository.GetListAsync(modeCode, orderId: Guid.NewGuid()));
                // Minute 3 is excluded by its Other reason, so minute 1's unset reason is expected
                // to count as Equipment.
                AssertMinutes("1", await repository.GetListAsync(reasonType: FailureReasonType.Equipment, deviceCodes: new() { tag + 1, tag + 3 }));
                // Review state is not filtered here, so the reviewed minute 2 comes back with 4,
                // oldest first.
                AssertMinutes("2,4", await repository.GetListAsync(failureCode: modeCode));
                // With isNewFailure true the rows expected are the two with a null or empty
                // FailureModeCode, so failureCode does not narrow them to modeCode.
                AssertMinutes("1,3", await repository.GetListAsync(deviceId: deviceId, failureCode: modeCode, isNewFailure: true));
                AssertMinutes("2,4", await repository.GetListAsync(failureCode: modeCode, isNewFailure: false));
                AssertMinutes("3", await repository.GetListAsync(tag + 3));
                // Both time bounds are inclusive: rows stamped exactly at minute 2 and minute 3
                // are returned, and the blank-code row 3 is kept despite isNewFailure false.
                AssertMinutes("2,3", await repository.GetListAsync(deviceId: deviceId, isNewFailure: false, beginTime: Today.AddMinutes(2), endTime: Today.AddMinutes(3)));
                // The Id read here is the one the logging holds after InsertAsync.
                Assert.Equal(tag + 4, (await repository.GetByIdAsync(loggings[0].Id)).DeviceCode);
                // A null id gives null rather than an exception.
                Assert.Null(await repository.GetByIdAsync(null));
                return true;
            });
        }

        [Fact]
        public async Task DeviceFailureMode_FindAsync_finds_only_the_linked_pair()
        {
            var link = new DeviceFailureMode { DeviceId = Guid.NewGuid(), FailureModeId = Guid.NewGuid() };
            await _fixture.InsertAsync<IDeviceFailureModeRepository, DeviceFailureMode>(link);

            // The lookup needs both ids to match; the same device with another mode id gives null.
            Assert.Equal(link.Id, (await _fixture.CallAsync((IDeviceFailureModeRepository repository) => repository.FindAsync(link.DeviceId, link.FailureModeId))).Id);
            Assert.Null(await _fixture.CallAsync((IDeviceFailureModeRepository repository) => repository.FindAsync(link.DeviceId, Guid.NewGuid())));
        }

        [Fact]
        public async Task FailureMode_queries_stay_within_one_owner_oldest_first()
        {
            // The tag serves as the owning EntityId, so every mode built by NewFailureMode belongs
            // to one owner and the extra mode gets a different owner.
            var ownerId = _fixture.NewTag();
            FailureMode NewFailureMode(int minute, string code, string name) =>
                new() { EntityTypeName = "Device", EntityId = ownerId, Code = code, Name = name, CreationTime = Today.AddMinutes(minute) };
            // Stored out of order; "ab" is in the name of 3, the code of 2 and another owner's mode.
            await _fixture.InsertAsync<IFailureModeRepository, FailureMode>(
                NewFailureMode(3, "C1", "ab"), NewFailureMode(1, "C2", "b"), NewFailureMode(2, "ab3", "x"),
                new() { EntityTypeName = "Device", EntityId = _fixture.NewTag(), Code = "C9", Name = "ab" });

            await _fixture.CallAsync(async (IFailureModeRepository repository) =>
            {
                // Codes are looked up within the given entity type and owner; C9 exists only under
                // the other owner and is not found.
                Assert.Equal("ab", (await repository.FindByCodeAsync("Device", ownerId, "C1")).Name);
                Assert.Null(await repository.FindByCodeAsync("Device", ownerId, "C9"));
                // The text filter counts the name match (minute 3) and the code match (minute 2)
                // but not the other owner's "ab".
                Assert.Equal(2, await repository.GetCountAsync("Device", ownerId, "ab"));
                AssertMinutes("2,3", await repository.GetListAsync("Device", ownerId, "ab"));
                // With an empty filter all three rows match; taking at most 5 after skipping 1 of
                // the oldest-first list 1,2,3 leaves "2,3".
                AssertMinutes("2,3", await repository.GetListAsync("Device", ownerId, "", null, 5, 1));
                AssertMinutes("1,2,3", await repository.GetListAllAsync("Device", ownerId));
                return true;
            });
        }

        [Fact]
        public async Task FailureReason_and_measure_queries_load_files_within_one_mode()
        {
            // All reasons share this mode id except the extra C1, which gets its own new mode id.
            var failureModeId = Guid.NewGuid();
            // Each has a measure with two files; another mode has a "C1" too.
            FailureReason NewReason(int minute, string code) =>
                new() { FailureModeId = failureModeId, Code = code, Name = "n" + code, CreationTime = Today.AddMinutes(minute), FailureReasonMeasures = { new() { FailureMeasureFileRelations = { new(), new() } } } };
            var first = NewReason(1, "C1");
            await _fixture.InsertAsync<IFailureReasonRepository, FailureReason>(first, NewReason(2, "C2"), new() { FailureModeId = Guid.NewGuid(), Code = "C1" });

            // FindAsync loads each measure together with its two file relations.
            Assert.Equal(2, (await _fixture.CallAsync((IFailureReasonRepository repository) => repository.FindAsync(first.Id))).FailureReasonMeasures.Single().FailureMeasureFileRelations.Count);
            await _fixture.CallAsync(async (IFailureReasonRepository repository) =>
            {
                Assert.Equal(first.Id, (await repository.FindByCodeAsync("C1", failureModeId)).Id);
                // The same code under an unknown mode id gives null, so lookups stay within one
                // mode.
                Assert.Null(await repository.FindByCodeAsync("C1", Guid.NewGuid()));
                var listed = await repository.GetListAsync(failureModeId);
                // This list comes newest first, unlike the logging and mode lists above.
                AssertMinutes("2,1", listed);
                Assert.All(listed, reason => Assert.Equal(2, reason.FailureReasonMeasures.Single().FailureMeasureFileRelations.Count));
                // "nC2" matches the Name "n"+"C2", not the code "C2".
                AssertMinutes("2", await repository.GetListAsync(failureModeId, "nC2"));
                return true;
            });

            await _fixture.CallAsync(async (IFailureReasonMeasureRepository repository) =>
            {
                // With false the measure comes back without its file relations.
                Assert.Empty((await repository.GetListAllAsync(first.Id, false)).Single().FailureMeasureFileRelations);
                Assert.Equal(2, (await repository.FindAsync(first.FailureReasonMeasures.Single().Id)).FailureMeasureFileRelations.Count);
                return true;
            });
            // With true the file relations are loaded, two per measure.
            Assert.Equal(2, (await _fixture.CallAsync((IFailureReasonMeasureRepository repository) => repository.GetListAllAsync(first.Id, true))).Single().FailureMeasureFileRelations.Count);
        }

        [Fact]
        public async Task DeviceFaultReview_queries_filter_newest_first_and_load_details_when_asked()
        {
            var tag = _fixture.NewTag();
            var reviews = new DeviceFaultReview[]
            {
                new() { DeviceCode = tag, FailureModeCode = tag, IsReviewed = true, FaultEvaluation = new() { MeasureOutPutType = 1, Measure = "m", FaultEvaluationExecutions = { new(), new() } } },
                new() { DeviceName = tag, DevicePosition = tag, EntityId = tag, FaultEvaluation = new() { MeasureOutPutType = 2, Measure = " " } },
                new() { DeviceDescription = tag, ManageOrganizationUnitId = Guid.NewGuid(), IsAddedToFailureMode = true },
                new() { OrderCode = tag },
            };
            // A rank with no score, so RiskTests' lookups see no extra rank.
            reviews[0].RiskRank = new RiskRank { RiskRankScope = new() { MinSymbol = "<", MaxSymbol = "<" } };
            // A shared EntityTypeName of tag lets the type filter select exactly these four, and a
            // distinct DeviceId per review lets FindAsync pick out one; minutes run 1 to 4 by
            // index.
            for (var index = 0; index < reviews.Length; index++)
            {
                reviews[index].CreationTime = Today.AddMinutes(index + 1);
                reviews[index].EntityTypeName = tag;
                reviews[index].DeviceId = Guid.NewGuid();
            }
            await _fixture.InsertAsync<IDeviceFaultReviewRepository, DeviceFaultReview>(reviews);

            await _fixture.CallAsync(async (IDeviceFaultReviewRepository repository) =>
            {
                // OrderId is never set, so the default value is passed and matched.
                var plain = await repository.FindAsync(reviews[0].DeviceId, reviews[0].OrderId);
                Assert.Equal(reviews[0].Id, plain.Id);
                // The plain lookup does not load RiskRank; FindWithDetailsAsync does, along with
                // the evaluation's executions.
                Assert.Null(plain.RiskRank);
                var withDetails = await repository.FindWithDetailsAsync(reviews[0].DeviceId, reviews[0].OrderId);
                Assert.NotNull(withDetails.RiskRank);
                Assert.Equal(2, withDetails.FaultEvaluation.FaultEvaluationExecutions.Count);
                // Reviews 1 to 3 each carry tag in a device text field and match, newest first;
                // review 4 carries it only in OrderCode and does not.
                AssertMinutes("3,2,1", await repository.GetListWithDetailsAsync(tag));
                // The text and type filters combine, so an unknown type empties the result.
                Assert.Empty(await repository.GetListWithDetailsAsync(tag, entityTypeName: "Other"));
                AssertMinutes("2", await repository.GetListWithDetailsAsync(deviceId: reviews[1].DeviceId));
                AssertMinutes("2", await repository.GetListWithDetailsAsync(entityId: tag));
                AssertMinutes("1", await repository.GetListWithDetailsAsync(failureModeCode: tag));
                AssertMinutes("3", await repository.GetListWithDetailsAsync(manageOrganizationUnitId: reviews[2].ManageOrganizationUnitId));
                AssertMinutes("2", await repository.GetListWithDetailsAsync(devicePosition: tag));
                AssertMinutes("4", await repository.GetListWithDetailsAsync(orderCode: tag));
                // Among the text matches, 1 is reviewed and 3 is added to a failure mode, leaving
                // 2.
                AssertMinutes("2", await repository.GetListWithDetailsAsync(tag, isReviewed: false, isAddedToFailureMode: false));
                // Inclusive bounds keep minutes 2 and 3, listed newest first.
                AssertMinutes("3,2", await repository.GetListWithDetailsAsync(entityTypeName: tag, beginTime: Today.AddMinutes(2), endTime: Today.AddMinutes(3)));
                AssertMinutes("2", await repository.GetListWithDetailsAsync(tag, measureOutPutType: MeasureOutPutType.Permanent));
                // Review 1's measure "m" counts, while review 2's single-space measure does not.
                AssertMinutes("1", await repository.GetListWithDetailsAsync(tag, isHasMeasureToReduceRisk: true));
                return true;
            });

            Assert.Equal(2, (await _fixture.CallAsync((IFaultEvaluationRepository repository) => repository.FindByReviewAsync(reviews[0].Id))).FaultEvaluationExecutions.Count);
            // Review 3 was stored without an evaluation, so the lookup gives null.
            Assert.Null(await _fixture.CallAsync((IFaultEvaluationRepository repository) => repository.FindByReviewAsync(reviews[2].Id)));
        }
    }
}
