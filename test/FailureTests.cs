using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceFailures;
using Jalrinix.DeviceManagement.FailureModes;
using Jalrinix.DeviceManagement.FaultReviewing;
using Jalrinix.DeviceManagement.RiskRanks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities.Auditing;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    [Collection(DeviceManagementCollection.Name)]
    public class FailureTests
    {
        private static readonly DateTime T0 = DateTime.Today;
        private readonly DeviceManagementTestFixture _fixture;

        public FailureTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        private static string Tag() => Guid.NewGuid().ToString("N")[..8];

        private static string Mins(IEnumerable<IHasCreationTime> l) => string.Join(",", l.Select(x => x.CreationTime.Minute));

        private Task<T> In<R, T>(Func<R, Task<T>> f) => _fixture.InScopeAsync(s => f(s.GetRequiredService<R>()));

        [Fact]
        public async Task DeviceFailureLogging_GetListAsync_applies_each_filter()
        {
            var tag = Tag();
            var dev = Guid.NewGuid();
            DeviceFailureLogging L(int m, string mode, bool rev = false, FailureReasonType t = 0) => new()
            { DeviceId = dev, OrderId = dev, DeviceCode = tag + m, FailureModeCode = mode, ReasonType = t, IsReviewed = rev, CreationTime = T0.AddMinutes(m) };
            var logs = new[] { L(4, "M" + tag), L(1, null), L(2, "M" + tag, true), L(3, "", false, FailureReasonType.Other) };
            await _fixture.InsertAsync<IDeviceFailureLoggingRepository, DeviceFailureLogging>(logs);
            Task<T> F<T>(Func<IDeviceFailureLoggingRepository, Task<T>> f) => In(f);
            async Task Q(string want, string f = null, Guid? o = null, FailureReasonType? t = null, string c = null, bool? n = null,
                DateTime? b = null, DateTime? e = null, List<string> codes = null, bool? rev = null)
                => Assert.Equal(want, await F(async r => Mins(await r.GetListAsync(f, dev, o, t, c, n, b, e, codes, rev))));

            await Q("1,2,3,4");
            await Q("2,4", "M" + tag);
            await Q("3", tag + 3);
            await Q("", o: Guid.NewGuid());
            await Q("3", t: FailureReasonType.Other);
            await Q("2,4", c: "M" + tag);
            await Q("1,3", c: "M" + tag, n: true);
            await Q("1,2,3,4", c: "M" + tag, n: false);
            await Q("2,3", b: T0.AddMinutes(2), e: T0.AddMinutes(3));
            await Q("1,4", codes: new() { tag + 1, tag + 4 });
            await Q("2", rev: true);
            Assert.Equal(2, await F(r => r.GetCountAsync(deviceId: dev, isNewFailure: true)));
            Assert.Null(await F(r => r.GetByIdAsync(null)));
            Assert.Equal(tag + 4, (await F(r => r.GetByIdAsync(logs[0].Id))).DeviceCode);
        }

        [Fact]
        public async Task DeviceFailureMode_FindAsync_finds_only_the_linked_pair()
        {
            var l = new DeviceFailureMode { DeviceId = Guid.NewGuid(), FailureModeId = Guid.NewGuid() };
            await _fixture.InsertAsync<IDeviceFailureModeRepository, DeviceFailureMode>(l);
            Assert.Equal(l.Id, (await In((IDeviceFailureModeRepository r) => r.FindAsync(l.DeviceId, l.FailureModeId))).Id);
            Assert.Null(await In((IDeviceFailureModeRepository r) => r.FindAsync(l.DeviceId, Guid.NewGuid())));
        }

        [Fact]
        public async Task FailureMode_queries_stay_within_one_owner()
        {
            string a = Tag(), b = Tag();
            FailureMode M(string o, int m, string c, string n) => new() { EntityTypeName = "D", EntityId = o, Code = c, Name = n, CreationTime = T0.AddMinutes(m) };
            await _fixture.InsertAsync<IFailureModeRepository, FailureMode>(M(a, 3, "C1", "ab"), M(a, 1, "C2", "b"), M(a, 2, "ab3", "x"), M(b, 0, "C9", "c"));
            Task<T> F<T>(Func<IFailureModeRepository, Task<T>> f) => In(f);

            Assert.Equal("ab", (await F(r => r.FindByCodeAsync("D", a, "C1"))).Name);
            Assert.Null(await F(r => r.FindByCodeAsync("D", a, "C9")));
            Assert.NotNull(await F(r => r.FindByCodeAsync("D", b, "C9")));
            Assert.Equal(2, await F(r => r.GetCountAsync("D", a, "ab")));
            Assert.Equal("2,3", Mins(await F(r => r.GetListAsync("D", a, "ab"))));
            Assert.Equal("2,3", Mins(await F(r => r.GetListAsync("D", a, "", null, 5, 1))));
            Assert.Equal("1,2,3", Mins(await F(r => r.GetListAllAsync("D", a))));
        }

        private static FailureReason Reason(Guid mode, int m, string code) => new()
        {
            FailureModeId = mode, Code = code, Name = "n" + code, CreationTime = T0.AddMinutes(m),
            FailureReasonMeasures = { new() { FailureMeasureFileRelations = { new(), new() } }, new() }
        };

        [Fact]
        public async Task FailureReason_loads_measures_and_files_within_one_mode()
        {
            var mode = Guid.NewGuid();
            var r1 = Reason(mode, 1, "C1");
            await _fixture.InsertAsync<IFailureReasonRepository, FailureReason>(r1, Reason(mode, 2, "C2"));
            Task<T> F<T>(Func<IFailureReasonRepository, Task<T>> f) => In(f);

            Assert.Equal(new[] { 0, 2 }, (await F(r => r.FindAsync(r1.Id))).FailureReasonMeasures.Select(x => x.FailureMeasureFileRelations.Count).Order());
            Assert.Equal(r1.Id, (await F(r => r.FindByCodeAsync("C1", mode))).Id);
            Assert.Null(await F(r => r.FindByCodeAsync("C1", Guid.NewGuid())));
            var list = await F(r => r.GetListAsync(mode));
            Assert.Equal("2,1", Mins(list));
            Assert.All(list, x => Assert.Equal(2, x.FailureReasonMeasures.Sum(y => y.FailureMeasureFileRelations.Count)));
            Assert.Equal("2", Mins(await F(r => r.GetListAsync(mode, "nC2"))));
        }

        [Fact]
        public async Task FailureReasonMeasure_loads_file_relations_when_asked()
        {
            var reason = Reason(Guid.NewGuid(), 1, "C");
            await _fixture.InsertAsync<IFailureReasonRepository, FailureReason>(reason);
            Task<T> F<T>(Func<IFailureReasonMeasureRepository, Task<T>> f) => In(f);
            Task<int> Files(bool d) => F(async r => (await r.GetListAllAsync(reason.Id, d)).Sum(x => x.FailureMeasureFileRelations.Count));

            var id = reason.FailureReasonMeasures.First().Id;
            Assert.Equal(2, (await F(r => r.FindAsync(id))).FailureMeasureFileRelations.Count);
            Assert.Equal(2, await Files(true));
            Assert.Equal(0, await Files(false));
        }

        private static DeviceFaultReview Review(string tag, int m, FaultEvaluation e = null) => new()
        { DeviceId = Guid.NewGuid(), OrderId = Guid.NewGuid(), EntityTypeName = tag, CreationTime = T0.AddMinutes(m), FaultEvaluation = e };

        [Fact]
        public async Task DeviceFaultReview_FindWithDetailsAsync_loads_rank_evaluation_and_executions()
        {
            var v = Review("", 1, new() { FaultEvaluationExecutions = { new(), new() } });
            v.RiskRank = new RiskRank { RiskRankScope = new() { MinSymbol = "<", MaxSymbol = "<" } }; // holds no score, so RiskTests see no extra rank
            var none = Review("", 1);
            await _fixture.InsertAsync<IDeviceFaultReviewRepository, DeviceFaultReview>(v, none);
            Task<T> F<T>(Func<IDeviceFaultReviewRepository, Task<T>> f) => In(f);
            Task<FaultEvaluation> E(Guid id) => In((IFaultEvaluationRepository r) => r.FindByReviewAsync(id));

            var p = await F(r => r.FindAsync(v.DeviceId, v.OrderId));
            Assert.Null(p.RiskRank ?? (object)p.FaultEvaluation);
            var full = await F(r => r.FindWithDetailsAsync(v.DeviceId, v.OrderId));
            Assert.Equal(v.RiskRankId, full.RiskRank.Id);
            Assert.Equal(2, full.FaultEvaluation.FaultEvaluationExecutions.Count);
            Assert.Equal(2, (await E(v.Id)).FaultEvaluationExecutions.Count);
            Assert.Null(await E(none.Id));
        }

        [Fact]
        public async Task DeviceFaultReview_GetListWithDetailsAsync_applies_each_filter()
        {
            var t = Tag();
            var org = Guid.NewGuid();
            var s = new[] { Review(t, 1, new() { MeasureOutPutType = 1, Measure = "m" }), Review(t, 2, new() { MeasureOutPutType = 2, Measure = " " }), Review(t, 3), Review(t, 4) };
            (s[0].DeviceCode, s[0].FailureModeCode, s[0].IsReviewed) = ("c" + t, "F", true);
            (s[1].DeviceName, s[1].DevicePosition, s[1].EntityId) = ("n" + t, "P", "E");
            (s[2].DeviceDescription, s[2].ManageOrganizationUnitId, s[2].IsAddedToFailureMode) = ("d" + t, org, true);
            s[3].OrderCode = "O";
            await _fixture.InsertAsync<IDeviceFaultReviewRepository, DeviceFaultReview>(s);
            async Task Q(string want, string f = null, Guid? d = null, string e = null, string fm = null, Guid? o = null, string p = null,
                string oc = null, bool? rv = null, bool? ad = null, DateTime? b = null, DateTime? en = null, MeasureOutPutType? mt = null, bool? h = null)
                => Assert.Equal(want, await In(async (IDeviceFaultReviewRepository r) => Mins(await r.GetListWithDetailsAsync(f, d, e, t, fm, o, p, oc, rv, ad, b, en, mt, h))));

            await Q("4,3,2,1");
            await Q("3,2,1", t);
            await Q("2", d: s[1].DeviceId);
            await Q("2", e: "E");
            await Q("1", fm: "F");
            await Q("3", o: org);
            await Q("2", p: "P");
            await Q("4", oc: "O");
            await Q("1", rv: true);
            await Q("3", ad: true);
            await Q("3,2", b: T0.AddMinutes(2), en: T0.AddMinutes(3));
            await Q("2", mt: MeasureOutPutType.Permanent);
            await Q("1", h: true);
            Assert.Equal(3, await In((IDeviceFaultReviewRepository r) => r.GetCountAsync(t, entityTypeNme: t)));
        }
    }
}
