using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.FaultReviewing;
using Jalrinix.DeviceManagement.RiskAssessments;
using Jalrinix.DeviceManagement.RiskRanks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    [Collection(DeviceManagementCollection.Name)]
    public class RiskTests(DeviceManagementTestFixture fixture)
    {
        private static readonly CancellationToken N = CancellationToken.None;

        private Task S<TR>(Func<TR, Task> body) =>
            fixture.InScopeAsync(async s => { await body(s.GetRequiredService<TR>()); return 0; });

        private static void Same<T>(IEnumerable<T> actual, params T[] expected) where T : Entity<Guid> =>
            Assert.Equal(expected.Select(x => x.Id).Order(), actual.Select(x => x.Id).Order());

        private static void Is<T>(T expected, T actual) where T : Entity<Guid> => Assert.Equal(expected?.Id, actual?.Id);

        private static RiskLatitudeScope Scope(int g, Guid l = default, decimal v = 0) => new()
            { LatitudeId = l, Scope = v, RiskLatitudeScopeGradings = [.. Enumerable.Range(0, g).Select(_ => new RiskLatitudeScopeGrading())] };

        [Fact]
        public async Task Assessments_match_the_exact_name()
        {
            var a = new RiskAssessment { Name = "RA" + Guid.NewGuid() };
            await fixture.InsertAsync<IRiskAssessmentRepository, RiskAssessment>(a);
            await S<IRiskAssessmentRepository>(async r =>
            {
                Is(a, await r.FindByNameAsync(a.Name));
                Assert.Null(await r.FindByNameAsync(a.Name[..9]));
            });
        }

        [Fact]
        public async Task Latitudes_load_gradings_and_match_names_per_assessment()
        {
            var l1 = new RiskLatitude { Name = "L", RiskAssessmentId = Guid.NewGuid(), RiskLatitudeScopes = { Scope(2), Scope(1) } };
            var l2 = new RiskLatitude { Name = "L", RiskAssessmentId = Guid.NewGuid(), RiskLatitudeScopes = { Scope(1) } };
            await fixture.InsertAsync<IRiskLatitudeRepository, RiskLatitude>(l1, l2);
            await S<IRiskLatitudeRepository>(async r =>
            {
                Assert.Equal(3, (await r.FindAsync(l1.Id, N)).RiskLatitudeScopes.Sum(s => s.RiskLatitudeScopeGradings.Count));
                Assert.Single(Assert.Single(Assert.Single(await r.GetListAsync(l2.RiskAssessmentId)).RiskLatitudeScopes).RiskLatitudeScopeGradings);
                Is(l2, await r.FindByNameAsync("L", l2.RiskAssessmentId));
                Assert.Null(await r.FindByNameAsync("L", Guid.NewGuid()));
            });
        }

        [Fact]
        public async Task Latitude_scopes_load_gradings_and_match_exactly_per_latitude()
        {
            RiskLatitude lat = new(), other = new();
            await fixture.InsertAsync<IRiskLatitudeRepository, RiskLatitude>(lat, other);
            RiskLatitudeScope s1 = Scope(2, lat.Id, 1.25m), s2 = Scope(1, lat.Id, 2), s3 = Scope(0, other.Id, 3);
            await fixture.InsertAsync<IRiskLatitudeScopeRepository, RiskLatitudeScope>(s1, s2, s3);
            await S<IRiskLatitudeScopeRepository>(async r =>
            {
                Assert.Equal(2, (await r.FindAsync(s1.Id, N)).RiskLatitudeScopeGradings.Count);
                var list = await r.GetListAsync(lat.Id);
                Same(list, s1, s2);
                Assert.Equal(3, list.Sum(s => s.RiskLatitudeScopeGradings.Count));
                Is(s1, await r.FindByScopeAsync(lat.Id, 1.250m));
                Assert.Null(await r.FindByScopeAsync(lat.Id, 1.2m));
                Assert.Null(await r.FindByScopeAsync(other.Id, 1.25m));
            });
        }

        [Fact]
        public async Task Results_apply_given_filters_and_a_non_blank_business_type()
        {
            Guid sub = Guid.NewGuid(), ra = Guid.NewGuid(), lat = Guid.NewGuid(), x = Guid.NewGuid();
            string ds = sub.ToString(), dx = x.ToString();
            RiskAssessmentResult R(string type, Guid s, Guid l) =>
                new() { BusinessDataId = s.ToString(), BusinessTypeName = type, SubmiterId = s, RiskAssessmentId = l, RiskLatidudeId = l };
            RiskAssessmentResult r1 = R("A", sub, lat), r2 = R("B", sub, x), r3 = R("A", x, lat);
            await fixture.InsertAsync<IRiskAssessmentResultRepository, RiskAssessmentResult>(r1, r2, r3);
            await S<IRiskAssessmentResultRepository>(async r =>
            {
                Same(await r.GetListAsync(ds, " "), r1, r2);
                Same(await r.GetListAsync(submiterId: x), r3);
                Same(await r.GetListAsync(riskAssessmentId: lat), r1, r3);
                Same(await r.GetListAsync(riskLatitudeId: x), r2);
                Same(await r.GetListAsync(ds, "A", sub), r1);
            });

            RiskAssessmentCalcResult C(string type, Guid s, Guid a) =>
                new() { BusinessDataId = s.ToString(), BusinessTypeName = type, SubmiterId = s, RiskAssessmentId = a };
            RiskAssessmentCalcResult c1 = C("A", sub, ra), c2 = C("B", sub, x), c3 = C("A", x, ra);
            await fixture.InsertAsync<IRiskAssessmentCalcResultRepository, RiskAssessmentCalcResult>(c1, c2, c3);
            await S<IRiskAssessmentCalcResultRepository>(async r =>
            {
                Is(c3, await r.FindBySubmiterAsync(x, dx, " "));
                Assert.Null(await r.FindBySubmiterAsync(x, dx, "B"));
                Assert.Null(await r.FindBySubmiterAsync(x, ds));
                Assert.Null(await r.FindBySubmiterAsync(sub, dx));
                Same(await r.GetListAsync(ds, " "), c1, c2);
                Same(await r.GetListAsync(submiterId: x), c3);
                Same(await r.GetListAsync(riskAssessmentId: ra), c1, c3);
                Same(await r.GetListAsync(ds, "B", sub), c2);
            });
        }

        [Fact]
        public async Task Risk_ranks_load_scope_and_map_a_score_by_the_symbols()
        {
            RiskRank K(string ms, decimal min, string xs, decimal max) =>
                new() { RiskRankScope = new() { MinSymbol = ms, MinValue = min, MaxSymbol = xs, MaxValue = max } };
            RiskRank a = K("<", 1000, "≤", 1010), b = K("≤", 1020, "<", 1030), c = K("≤", 1040, ">", 1041), d = K("≥", -1e6m, "<", -1000);
            await fixture.InsertAsync<IRiskRankRepository, RiskRank>(a, b, c, d);
            await S<IRiskRankRepository>(async r =>
            {
                Assert.Equal(1010, (await r.FindAsync(a.Id, N)).RiskRankScope.MaxValue);
                Assert.Equal(1020, (await r.FindByScopeIdAsync(b.RiskRanScopeId)).RiskRankScope.MinValue);
                Assert.Null(await r.FindAsync(null, N));
                var all = await r.GetListAsync();
                Assert.All(all, x => Assert.NotNull(x.RiskRankScope));
                Assert.Equal(new[] { 2, 1 }, new[] { (await r.GetListAsync(1, 2)).Count, (await r.GetListAsync(all.Count - 1)).Count });
                foreach (var (v, e) in new (decimal, RiskRank)[] { (1000, null), (1010, a), (1020, b), (1030, null), (5000, c), (-5e6m, d) })
                {
                    Is(e, await r.FindByScopeAsync(v));
                }
            });
        }

        [Fact]
        public async Task Rank_scopes_find_by_value_inclusive_and_the_top_band()
        {
            await fixture.InScopeAsync(async services =>
            {
                var dbContext = services.GetRequiredService<DeviceManagementDbContext>();
                await dbContext.Set<DeviceFaultReview>().ExecuteUpdateAsync(setters => setters.SetProperty(review => review.RiskRankId, (Guid?)null));
                await dbContext.Set<RiskRank>().ExecuteDeleteAsync();
                return await dbContext.Set<RiskRankScope>().ExecuteDeleteAsync();
            });
            await S<IRiskRankScopeRepository>(async r => Assert.Null(await r.FindMaxValueAsync()));
            const decimal B = 1e9m;
            RiskRankScope lo = new() { MinValue = B, MaxValue = B + 10 }, hi = new() { MinValue = B + 20, MaxValue = B + 30 };
            await fixture.InsertAsync<IRiskRankScopeRepository, RiskRankScope>(lo, hi);
            await S<IRiskRankScopeRepository>(async r =>
            {
                foreach (var (v, e) in new[] { (B, lo), (B + 10, lo), (B + 15, null), (B + 30, hi) })
                {
                    Is(e, await r.FindByValueAsync(v));
                }

                Is(hi, await r.FindMaxValueAsync());
            });
        }
    }
}
