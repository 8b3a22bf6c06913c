/*
 * Checks the device review repositories against the PostgreSQL database that the whole collection
 * shares. Each test stores rows through the fixture and then reads them through a repository
 * resolved in a new DI scope. The DbContext that answers has tracked nothing from the insert, so
 * every child collection it returns came from the query. Filters are judged by which rows come
 * back and in what order, and a per-test tag or fresh Guids keep other tests' rows out.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceReviews;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Jalrinix.DeviceManagement.EntityAssert;

namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// xUnit hands this class the single shared fixture and runs it one at a time with the other
    /// classes of the collection, so all of them see one database.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class DeviceReviewTests
    {
        private readonly DeviceManagementTestFixture _fixture;

        public DeviceReviewTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task FindAsync_loads_users_results_with_scopes_and_loggings_only_with_details()
        {
            var review = new DeviceReview
            {
                DeviceName = "press",
                DeviceReviewUsers = { new DeviceReviewUser(), new DeviceReviewUser() },
                DeviceReviewResults = { NewResult(null, "group", Guid.NewGuid(), 2) },
                AuditLoggings = { new DeviceReviewAuditLogging() }
            };
            await _fixture.InsertAsync<IDeviceReviewRepository, DeviceReview>(review);

            // Because each call has its own scope, the insert's tracked children cannot fill these
            // collections, so the check without details that follows can really fail.
            var withDetails = await _fixture.CallAsync((IDeviceReviewRepository repository) => repository.FindAsync(review.Id));
            Assert.Equal("press", withDetails.DeviceName);
            Assert.Equal(2, withDetails.DeviceReviewUsers.Count);
            Assert.Equal(2, Assert.Single(withDetails.DeviceReviewResults).DeviceReviewScopes.Count);
            Assert.Single(withDetails.AuditLoggings);

            var withoutDetails = await _fixture.CallAsync((IDeviceReviewRepository repository) => repository.FindAsync(review.Id, false));
            Assert.Empty(withoutDetails.DeviceReviewUsers);
            Assert.Empty(withoutDetails.DeviceReviewResults);
            Assert.Empty(withoutDetails.AuditLoggings);
        }

        [Fact]
        public async Task GetListAsync_and_GetCountAsync_combine_the_given_filters_and_page_newest_first()
        {
            var tag = _fixture.NewTag();
            var deviceId = Guid.NewGuid();
            var unit = "unit" + tag;
            var position = "position" + tag;
            var start = new DateTime(2020, 1, 1);
            // CreationTime is set here because AbpDbContext fills it only while it is still
            // default, and the fixed minutes give a known order.
            DeviceReview NewReview(string name, string code, Guid reviewedDeviceId, string reviewedUnit, string reviewedPosition, DeviceReviewState state, int minutes)
            {
                return new DeviceReview
                {
                    DeviceName = name, DeviceCode = code, DeviceId = reviewedDeviceId, DeviceOrganizationUnit = reviewedUnit,
                    DevicePosition = reviewedPosition, State = state, CreationTime = start.AddMinutes(minutes)
                };
            }

            // Stored oldest first. The tag is in the name of the first and third, in the code of the second;
            // the last lacks it but matches the other filters.
            var first = NewReview("n" + tag, "a", deviceId, unit, position, DeviceReviewState.Auditing, 0);
            var second = NewReview("n", "b" + tag, Guid.NewGuid(), unit, position + "x", DeviceReviewState.Completed, 1);
            var third = NewReview(tag + "n", "c", deviceId, unit + "x", "position", DeviceReviewState.Completed, 2);
            var withoutTag = NewReview("n", "d", deviceId, unit, position, DeviceReviewState.Auditing, 3);
            await _fixture.InsertAsync<IDeviceReviewRepository, DeviceReview>(first, second, third, withoutTag);

            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IDeviceReviewRepository>();
                // The tag is in the names of first and third and the code of second, so the filter
                // is expected to search both fields; they come back newest first.
                AssertSameIds(await repository.GetListAsync(tag), third, second, first);
                AssertSameIds(await repository.GetListAsync(tag, deviceId), third, first);
                // third's unit + "x" begins with unit yet is left out, so the unit is expected to
                // match the whole value; the same holds for position on the next line.
                AssertSameIds(await repository.GetListAsync(tag, organizationUnitName: unit), second, first);
                AssertSameIds(await repository.GetListAsync(tag, devicePosition: position), first);
                AssertSameIds(await repository.GetListAsync(tag, state: DeviceReviewState.Completed), third, second);
                // Begin and end are both minute 1 and second still comes back, so both bounds are
                // expected to be inclusive.
                AssertSameIds(await repository.GetListAsync(tag, beginTime: start.AddMinutes(1), endTime: start.AddMinutes(1)), second);
                // Of third, second, first, skipping one and taking one leaves second.
                AssertSameIds(await repository.GetListAsync(tag, skipCount: 1, maxResultCount: 1), second);
                // withoutTag matches every filter except the tag, so the count of 1 is first
                // alone.
                Assert.Equal(1, await repository.GetCountAsync(tag, deviceId, unit, position, DeviceReviewState.Auditing, start, start.AddMinutes(3)));
                return true;
            });
        }

        [Fact]
        public async Task Results_are_found_by_id_device_and_group_within_their_review_and_listed_with_scopes()
        {
            var deviceId = Guid.NewGuid();
            var groupId = Guid.NewGuid();
            // The other result has no device or scopes and shares the group id under another group name.
            var deviceResult = NewResult(deviceId, "first", groupId, 2);
            var otherResult = NewResult(null, "second", groupId, 0);
            var review = new DeviceReview { DeviceReviewResults = { deviceResult, otherResult } };
            await _fixture.InsertAsync<IDeviceReviewRepository, DeviceReview>(review);

            // ReviewId was never set by hand; it equals review.Id because the result was stored
            // through the review's collection.
            var found = await _fixture.CallAsync((IDeviceReviewResultRepository repository) => repository.FindAsync(deviceResult.Id));
            Assert.Equal(review.Id, found.ReviewId);
            Assert.Equal(2, found.DeviceReviewScopes.Count);

            var byDevice = await _fixture.CallAsync((IDeviceReviewResultRepository repository) => repository.FindByDeviceIdAsync(review.Id, deviceId));
            Assert.Equal(deviceResult.Id, byDevice.Id);
            Assert.Equal(2, byDevice.DeviceReviewScopes.Count);

            // Only the first call here checks scopes, so no earlier query has loaded them.
            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IDeviceReviewResultRepository>();
                var all = await repository.GetListAllAsync(review.Id);
                // Order() makes the check hold whatever order the list comes in: otherResult has 0
                // scopes and deviceResult has 2.
                Assert.Equal(new[] { 0, 2 }, all.Select(result => result.DeviceReviewScopes.Count).Order());
                // A new review id gives null, so the device is looked up within one review only.
                Assert.Null(await repository.FindByDeviceIdAsync(Guid.NewGuid(), deviceId));
                // Both results share groupId, so only the group name tells them apart, and a new
                // group id finds nothing: both must match.
                Assert.Equal(deviceResult.Id, (await repository.FindByGroupAsync(review.Id, "first", groupId)).Id);
                Assert.Equal(otherResult.Id, (await repository.FindByGroupAsync(review.Id, "second", groupId)).Id);
                Assert.Null(await repository.FindByGroupAsync(review.Id, "first", Guid.NewGuid()));
                Assert.Empty(await repository.GetListAllAsync(Guid.NewGuid()));
                return true;
            });
        }

        /// <summary>
        /// With a scopeCount of 0, Enumerable.Range yields nothing and the result gets an empty
        /// list, not null.
        /// </summary>
        private static DeviceReviewResult NewResult(Guid? deviceId, string group, Guid groupId, int scopeCount)
        {
            return new DeviceReviewResult
            {
                DeviceId = deviceId,
                Group = group,
                GroupId = groupId,
                DeviceReviewScopes = Enumerable.Range(0, scopeCount).Select(number => new DeviceReviewScope()).ToList()
            };
        }
    }
}
