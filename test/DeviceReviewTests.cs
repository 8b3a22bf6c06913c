using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    [Collection(DeviceManagementCollection.Name)]
    public class DeviceReviewTests
    {
        private readonly DeviceManagementTestFixture _fixture;

        public DeviceReviewTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        private Task<T> Reviews<T>(Func<IDeviceReviewRepository, Task<T>> call) =>
            _fixture.InScopeAsync(s => call(s.GetRequiredService<IDeviceReviewRepository>()));

        private Task<T> Results<T>(Func<IDeviceReviewResultRepository, Task<T>> call) =>
            _fixture.InScopeAsync(s => call(s.GetRequiredService<IDeviceReviewResultRepository>()));

        private static DeviceReviewResult Result(Guid? deviceId, string group, Guid groupId, int scopes) =>
            new DeviceReviewResult
            {
                DeviceId = deviceId, Group = group, GroupId = groupId,
                DeviceReviewScopes = Enumerable.Range(0, scopes).Select(_ => new DeviceReviewScope()).ToList()
            };

        [Fact]
        public async Task FindAsync_loads_users_results_with_scopes_and_loggings_only_with_details()
        {
            var review = new DeviceReview
            {
                DeviceName = "press",
                DeviceReviewUsers = { new DeviceReviewUser(), new DeviceReviewUser() },
                DeviceReviewResults = { Result(null, "g", Guid.NewGuid(), 2) },
                AuditLoggings = { new DeviceReviewAuditLogging() }
            };
            await _fixture.InsertAsync<IDeviceReviewRepository, DeviceReview>(review);

            var full = await Reviews(r => r.FindAsync(review.Id));
            Assert.Equal("press", full.DeviceName);
            Assert.Equal(2, full.DeviceReviewUsers.Count);
            Assert.Equal(2, Assert.Single(full.DeviceReviewResults).DeviceReviewScopes.Count);
            Assert.Single(full.AuditLoggings);

            var bare = await Reviews(r => r.FindAsync(review.Id, includeDetails: false));
            Assert.Empty(bare.DeviceReviewUsers);
            Assert.Empty(bare.DeviceReviewResults);
            Assert.Empty(bare.AuditLoggings);
        }

        [Fact]
        public async Task GetListAsync_combines_filters_with_and_newest_first_and_pages()
        {
            var tag = Guid.NewGuid().ToString("N")[..8];
            var d1 = Guid.NewGuid();
            var t = new DateTime(2020, 1, 1, 8, 0, 0);
            DeviceReview R(string code, string name, Guid dev, string ou, string pos, DeviceReviewState st, int min) =>
                new DeviceReview
                {
                    DeviceCode = code, DeviceName = name, DeviceId = dev, DeviceOrganizationUnit = ou,
                    DevicePosition = pos, State = st, CreationTime = t.AddMinutes(min)
                };
            await _fixture.InsertAsync<IDeviceReviewRepository, DeviceReview>(
                R("a", "n" + tag, d1, "OU" + tag, "P" + tag, DeviceReviewState.Auditing, 0),
                R("b" + tag, "n", Guid.NewGuid(), "OU" + tag, "P" + tag + "x", DeviceReviewState.Completed, 1),
                R("c", tag + "n", d1, "OU" + tag + "x", "P", DeviceReviewState.Completed, 2),
                R("d", "n", d1, "OU" + tag, "P" + tag, DeviceReviewState.Auditing, 3));

            Task<string> L(Guid? dev = null, string ou = null, string pos = null, DeviceReviewState? st = null,
                DateTime? from = null, DateTime? to = null, int skip = 0, int max = 1000) =>
                Reviews(async r => string.Concat((await r.GetListAsync(tag, dev, ou, pos, st, from, to, false, null, skip, max))
                    .Select(x => x.DeviceCode[0])));

            Assert.Equal("cba", await L());
            Assert.Equal("ca", await L(dev: d1));
            Assert.Equal("ba", await L(ou: "OU" + tag));
            Assert.Equal("a", await L(pos: "P" + tag));
            Assert.Equal("cb", await L(st: DeviceReviewState.Completed));
            Assert.Equal("a", await L(dev: d1, ou: "OU" + tag));
            Assert.Equal("cb", await L(from: t.AddMinutes(1), to: t.AddMinutes(2)));
            Assert.Equal("b", await L(skip: 1, max: 1));
            Assert.Equal(3, await Reviews(r => r.GetCountAsync(tag)));
            Assert.Equal(1, await Reviews(r => r.GetCountAsync(tag, d1, "OU" + tag, "P" + tag, DeviceReviewState.Auditing, t, t)));
        }

        [Fact]
        public async Task Results_are_stored_and_found_with_scopes()
        {
            var review = new DeviceReview();
            await _fixture.InsertAsync<IDeviceReviewRepository, DeviceReview>(review);
            var result = Result(Guid.NewGuid(), "g", Guid.NewGuid(), 3);
            result.ReviewId = review.Id;
            await _fixture.InsertAsync<IDeviceReviewResultRepository, DeviceReviewResult>(result);

            var found = await Results(r => r.FindAsync(result.Id));
            Assert.Equal(review.Id, found.ReviewId);
            Assert.Equal(3, found.DeviceReviewScopes.Count);
        }

        [Fact]
        public async Task Results_are_found_by_device_and_by_group_within_one_review()
        {
            var device = Guid.NewGuid();
            var gid = Guid.NewGuid();
            var review = new DeviceReview { DeviceReviewResults = { Result(device, "g", gid, 2), Result(null, "h", gid, 0) } };
            var empty = new DeviceReview();
            await _fixture.InsertAsync<IDeviceReviewRepository, DeviceReview>(review, empty);
            var withDevice = review.DeviceReviewResults.First().Id;
            var noDevice = review.DeviceReviewResults.Last().Id;

            var byDevice = await Results(r => r.FindByDeviceIdAsync(review.Id, device));
            Assert.Equal(withDevice, byDevice.Id);
            Assert.Equal(2, byDevice.DeviceReviewScopes.Count);
            Assert.Null(await Results(r => r.FindByDeviceIdAsync(empty.Id, device)));
            Assert.Null(await Results(r => r.FindByDeviceIdAsync(review.Id, Guid.Empty)));

            Assert.Equal(withDevice, (await Results(r => r.FindByGroupAsync(review.Id, "g", gid))).Id);
            Assert.Equal(noDevice, (await Results(r => r.FindByGroupAsync(review.Id, "h", gid))).Id);
            Assert.Null(await Results(r => r.FindByGroupAsync(review.Id, "g", Guid.NewGuid())));
            Assert.Null(await Results(r => r.FindByGroupAsync(empty.Id, "g", gid)));

            var all = await Results(r => r.GetListAllAsync(review.Id));
            Assert.Equal(new[] { 0, 2 }, all.Select(x => x.DeviceReviewScopes.Count).OrderBy(x => x));
            Assert.Empty(await Results(r => r.GetListAllAsync(empty.Id)));
        }
    }
}
