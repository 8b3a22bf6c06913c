/*
 * Checks the risk repositories against a database shared through the collection fixture.
 * Assessments, latitudes and their scopes are looked up by exact name or scope value and come back
 * with their nested gradings. Assessment results and calculated results are narrowed by each
 * optional filter. Rank scopes are matched to scores by their boundary symbols. Each test inserts
 * its own rows through the fixture, then makes repository calls and asserts on ids, using
 * AssertSameIds where order does not matter. Fresh Guids and tags keep other tests' rows out of
 * most lookups, while the rank test empties the rank tables first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>
    /// Tests in this xUnit collection share one fixture instance and do not run in parallel with
    /// each other, which matters for the rank test, since it empties whole tables.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class RiskTests
    {
        private readonly DeviceManagementTestFixture _fixture;

        public RiskTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Assessments_latitudes_and_scopes_match_exactly_in_their_owner_and_load_gradings()
        {
            // Naming the assessment with a fixture tag ties the name lookups below to this test's
            // row.
            var assessment = new RiskAssessment { Name = _fixture.NewTag() };
            await _fixture.InsertAsync<IRiskAssessmentRepository, RiskAssessment>(assessment);
            // One name under two assessments; scope 1.25 has two gradings, the others one.
            var first = new RiskLatitude { Name = "Impact", RiskAssessmentId = assessment.Id, RiskLatitudeScopes =
                { new() { Scope = 1.25m, RiskLatitudeScopeGradings = { new(), new() } }, new() { Scope = 2, RiskLatitudeScopeGradings = { new() } } } };
            // second belongs to a random assessment id, so it shares the name but must not turn up
            // under assessment.Id.
            var second = new RiskLatitude { Name = "Impact", RiskAssessmentId = Guid.NewGuid(), RiskLatitudeScopes =
                { new() { Scope = 3, RiskLatitudeScopeGradings = { new() } } } };
            await _fixture.InsertAsync<IRiskLatitudeRepository, RiskLatitude>(first, second);

            Assert.Equal(assessment.Id, (await _fixture.CallAsync((IRiskAssessmentRepository repository) => repository.FindByNameAsync(assessment.Name))).Id);
            // Dropping the last character gives a prefix of the stored name, and null here shows
            // that the lookup matches the whole name, not its start.
            Assert.Null(await _fixture.CallAsync((IRiskAssessmentRepository repository) => repository.FindByNameAsync(assessment.Name[..^1])));
            await _fixture.CallAsync(async (IRiskLatitudeRepository repository) =>
            {
                // Finding first by id loads both scopes with their gradings: 2 under 1.25 plus 1
                // under 2 gives 3.
                Assert.Equal(3, (await repository.FindAsync(first.Id)).RiskLatitudeScopes.Sum(scope => scope.RiskLatitudeScopeGradings.Count));
                // The random assessment id holds only second, so each nesting level has exactly
                // one item.
                Assert.Single(Assert.Single(Assert.Single(await repository.GetListAsync(second.RiskAssessmentId)).RiskLatitudeScopes).RiskLatitudeScopeGradings);
                Assert.Equal(first.Id, (await repository.FindByNameAsync("Impact", assessment.Id)).Id);
                Assert.Null(await repository.FindByNameAsync("Impact", Guid.NewGuid()));
                // The returned value is not used; the asserts inside the call are the check.
                return true;
            });
            // first.RiskLatitudeScopes.First() is taken as the 1.25 scope, the one listed first
            // when first was built.
            var firstScope = first.RiskLatitudeScopes.First();
            await _fixture.CallAsync(async (IRiskLatitudeScopeRepository repository) =>
            {
                Assert.Equal(2, (await repository.FindAsync(firstScope.Id)).RiskLatitudeScopeGradings.Count);
                var listed = await repository.GetListAsync(first.Id);
                AssertSameIds(listed, first.RiskLatitudeScopes.ToArray());
                Assert.Equal(3, listed.Sum(scope => scope.RiskLatitudeScopeGradings.Count));
                // 1.250m and 1.25m are equal decimals, so the trailing zero does not affect the
                // match.
                Assert.Equal(firstScope.Id, (await repository.FindByScopeAsync(first.Id, 1.250m)).Id);
                // The 1.25 scope belongs only to first, so searching under second's id finds
                // nothing.
                Assert.Null(await repository.FindByScopeAsync(second.Id, 1.25m));
                return true;
            });
        }

        [Fact]
        public async Task Results_apply_each_given_filter_and_skip_a_blank_business_type()
        {
            // Fresh Guids keep rows from other tests out of every filter below.
            Guid submitter = Guid.NewGuid(), other = Guid.NewGuid(), assessment = Guid.NewGuid();
            // record is submitter's Guid as text, which is the BusinessDataId NewResults gives
            // every row created for that submitter.
            string record = submitter.ToString(), otherRecord = other.ToString();
            (RiskAssessmentResult, RiskAssessmentCalcResult) NewResults(string type, Guid submitterId, Guid assessmentId) =>
                (new() { BusinessDataId = submitterId.ToString(), BusinessTypeName = type, SubmiterId = submitterId, RiskAssessmentId = assessmentId, RiskLatidudeId = assessmentId },
                 new() { BusinessDataId = submitterId.ToString(), BusinessTypeName = type, SubmiterId = submitterId, RiskAssessmentId = assessmentId });
            // NewResults also stores the assessment id in RiskLatidudeId, so second, built with
            // other, is the only row whose latitude id is other; first and third share assessment
            // and type A, and second alone has type B.
            var (first, firstCalc) = NewResults("A", submitter, assessment);
            var (second, secondCalc) = NewResults("B", submitter, other);
            var (third, thirdCalc) = NewResults("A", other, assessment);
            await _fixture.InsertAsync<IRiskAssessmentResultRepository, RiskAssessmentResult>(first, second, third);
            await _fixture.InsertAsync<IRiskAssessmentCalcResultRepository, RiskAssessmentCalcResult>(firstCalc, secondCalc, thirdCalc);

            await _fixture.CallAsync(async (IRiskAssessmentResultRepository repository) =>
            {
                // A whitespace business type adds no filter, so record alone matches first and
                // second.
                AssertSameIds(await repository.GetListAsync(record, " "), first, second);
                AssertSameIds(await repository.GetListAsync(submiterId: other), third);
                AssertSameIds(await repository.GetListAsync(riskAssessmentId: assessment), first, third);
                AssertSameIds(await repository.GetListAsync(riskLatitudeId: other), second);
                // All three filters together leave only first: second has type B and third has
                // another submitter.
                AssertSameIds(await repository.GetListAsync(record, "A", submitter), first);
                return true;
            });
            await _fixture.CallAsync(async (IRiskAssessmentCalcResultRepository repository) =>
            {
                // FindBySubmiterAsync also ignores a blank type, so third's submitter and data id
                // find thirdCalc.
                Assert.Equal(thirdCalc.Id, (await repository.FindBySubmiterAsync(other, otherRecord, " ")).Id);
                Assert.Null(await repository.FindBySubmiterAsync(other, otherRecord, "B"));
                // submitter paired with other's data id matches no row, so both values are
                // compared.
                Assert.Null(await repository.FindBySubmiterAsync(submitter, otherRecord));
                AssertSameIds(await repository.GetListAsync(record, " "), firstCalc, secondCalc);
                AssertSameIds(await repository.GetListAsync(submiterId: other), thirdCalc);
                AssertSameIds(await repository.GetListAsync(riskAssessmentId: assessment), firstCalc, thirdCalc);
                AssertSameIds(await repository.GetListAsync(record, "B", submitter), secondCalc);
                return true;
            });
        }

        [Fact]
        public async Task Rank_scopes_hold_a_value_inclusively_and_ranks_as_their_symbols_say()
        {
            await _fixture.InScopeAsync(async services =>
            {
                var dbContext = services.GetRequiredService<DeviceManagementDbContext>();
                // Reviews point at ranks through RiskRankId, and ranks point at scopes, so review
                // references are cleared first, then ranks are deleted, and the scopes go last.
                await dbContext.Set<DeviceFaultReview>().ExecuteUpdateAsync(setters => setters.SetProperty(review => review.RiskRankId, (Guid?)null));
                await dbContext.Set<RiskRank>().ExecuteDeleteAsync();
                return await dbContext.Set<RiskRankScope>().ExecuteDeleteAsync();
            });
            // With the scope table empty, FindMaxValueAsync gives null.
            Assert.Null(await _fixture.CallAsync((IRiskRankScopeRepository repository) => repository.FindMaxValueAsync()));

            // strictLower excludes 10 and includes 20; strictUpper includes 30 and excludes 40;
            // noUpper's > and noLower's ≥ drop the upper and lower bound, as the loop below shows.
            var strictLower = new RiskRank { RiskRankScope = new() { MinSymbol = "<", MinValue = 10, MaxSymbol = "≤", MaxValue = 20 } };
            var strictUpper = new RiskRank { RiskRankScope = new() { MinSymbol = "≤", MinValue = 30, MaxSymbol = "<", MaxValue = 40 } };
            var noUpper = new RiskRank { RiskRankScope = new() { MinSymbol = "≤", MinValue = 50, MaxSymbol = ">", MaxValue = 51 } };
            var noLower = new RiskRank { RiskRankScope = new() { MinSymbol = "≥", MinValue = -100, MaxSymbol = "<", MaxValue = -10 } };
            await _fixture.InsertAsync<IRiskRankRepository, RiskRank>(strictLower, strictUpper, noUpper, noLower);
            await _fixture.CallAsync(async (IRiskRankScopeRepository repository) =>
            {
                // The scope repository ignores the symbols here: both 10 and 20 find strictLower,
                // while 25 falls in no scope's range.
                Assert.Equal(strictLower.RiskRanScopeId, (await repository.FindByValueAsync(10)).Id);
                Assert.Equal(strictLower.RiskRanScopeId, (await repository.FindByValueAsync(20)).Id);
                Assert.Null(await repository.FindByValueAsync(25));
                // noUpper has the largest MaxValue, 51, so it is the maximum, even though its >
                // leaves it without an upper bound when ranking.
                Assert.Equal(noUpper.RiskRanScopeId, (await repository.FindMaxValueAsync()).Id);
                return true;
            });
            await _fixture.CallAsync(async (IRiskRankRepository repository) =>
            {
                Assert.Equal(20, (await repository.FindAsync(strictLower.Id)).RiskRankScope.MaxValue);
                Assert.Equal(30, (await repository.FindByScopeIdAsync(strictUpper.RiskRanScopeId)).RiskRankScope.MinValue);
                // A null id finds null.
                Assert.Null(await repository.FindAsync(null));
                Assert.All(await repository.GetListAsync(), rank => Assert.NotNull(rank.RiskRankScope));
                // With exactly four ranks in the table, 2 rows for (1, 2) and one row for (3) fit
                // a skip count followed by a page size.
                Assert.Equal(2, (await repository.GetListAsync(1, 2)).Count);
                Assert.Single(await repository.GetListAsync(3));
                // Traced: 10 fails strictLower's <, 20 meets its ≤, 30 meets strictUpper's ≤, 40
                // fails its <, 99 passes 51 because > leaves noUpper without an upper bound, and
                // -999 passes -100 because ≥ leaves noLower without a lower bound.
                foreach (var (score, rank) in new (decimal, RiskRank)[] { (10, null), (20, strictLower), (30, strictUpper), (40, null), (99, noUpper), (-999, noLower) })
                {
                    // Both sides become null when no rank is expected or none is found, so a miss
                    // compares equal to a null expectation.
                    Assert.Equal(rank?.Id, (await repository.FindByScopeAsync(score))?.Id);
                }

                return true;
            });
        }

        /// <summary>
        /// Sorts both id lists before comparing, so order is ignored, but the ids and their number
        /// must match exactly.
        /// </summary>
        private static void AssertSameIds(IEnumerable<Entity<Guid>> actual, params Entity<Guid>[] expected)
        {
            Assert.Equal(expected.Select(entity => entity.Id).Order(), actual.Select(entity => entity.Id).Order());
        }
    }
}
