using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans;
using Jalrinix.DeviceManagement.DeviceMainteabces.Groups;
using Jalrinix.DeviceManagement.DeviceMainteabces.Packages;
using Jalrinix.DeviceManagement.DeviceMainteabces.Packagess;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Xunit;
using PackState = Jalrinix.DeviceManagement.DeviceMainteabces.Packages.DeviceMainteabcePackageState;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    [Collection(DeviceManagementCollection.Name)]
    public class MaintenanceTests(DeviceManagementTestFixture fixture)
    {
        static readonly DateTime T0 = DateTime.Today;
        readonly string _tag = Guid.NewGuid().ToString("N")[..8];
        readonly Guid _o = Guid.NewGuid(), _s = Guid.NewGuid(), _d = Guid.NewGuid();

        [Fact]
        public async Task Maintenance_find_and_list()
        {
            var a = M("a", _o, _s, _d, 2, AuditState.Approved);
            var c = M("c", null, _s, _d, 3, AuditState.Approved);
            a.Details.Add(new()); a.Sops.Add(new()); a.Articles.Add(new());
            await Add(a, M("b", _o, min: 1), c);
            var y = await In((IDeviceMainteabceRepository r) => r.FindAsync(a.Id));
            var n = await In((IDeviceMainteabceRepository r) => r.FindAsync(a.Id, false));
            Assert.Equal((1, 1, 1, 0, 0, 0), (y.Details.Count, y.Sops.Count, y.Articles.Count, n.Details.Count, n.Sops.Count, n.Articles.Count));
            Task L(string e, string f = "", Guid? ou = null, Guid? st = null, Guid? dm = null, DeviceMainteabceType? t = null, AuditState? au = null, List<Guid> ids = null) =>
                In((IDeviceMainteabceRepository r) => J(e, r.GetListAsync(_tag + f, ou, st, dm, t, au, ids), () => r.GetCountAsync(_tag + f, ou, st, dm, t, au, ids), x => x.Name[8..]));
            await L("b,a,c/3");
            await L("a/1", "a");
            await L("b,a/2", ou: _o);
            await L("a,c/2", st: _s);
            await L("a,c/2", dm: _d);
            await L("b/1", t: DeviceMainteabceType.Routine);
            await L("b/1", au: AuditState.Untreated);
            await L("a,c/2", au: AuditState.Untreated, ids: [a.Id, c.Id]);
            var all = await In((IDeviceMainteabceRepository r) => r.GetListAllAsync(_tag, auditState: AuditState.Approved));
            Assert.Equal(["a", "c"], all.Select(x => x.Name[8..]));
        }

        [Fact]
        public async Task Detail_list_and_count()
        {
            var m = new DeviceMainteabce { Details = { D("x", 1), D("y", 3), D("xy", 2) } };
            await Add(m, new DeviceMainteabce { Details = { D("x", 9) } });
            Task L(string e, string f, int sk = 0, int mx = 1000) =>
                In((IDeviceMainteabceDetailRepository r) => J(e, r.GetListAsync(m.Id, f, sk, mx), () => r.GetCountAsync(m.Id, f), x => x.DeviceName));
            await L("y,xy,x/3", "");
            await L("xy,x/2", "x");
            await L("xy/3", null, 1, 1);
        }

        [Fact]
        public async Task Plan_list_and_count()
        {
            var p = await Plans();
            Task L(string e, string f = "", DateTime? b = null, DateTime? en = null, bool? pub = null, DeviceMainteabcePlanState? st = null, List<Guid> ids = null) =>
                In((IDeviceMainteabcePlanRepository r) => J(e, r.GetListAsync(_tag + f, b, en, pub, st, ids), () => r.GetCountAsync(_tag + f, b, en, pub, st, ids), x => x.Name[8..]));
            await L("3,2,1/3");
            await L("2/1", "2");
            await L("3,2/2", b: T0.AddMinutes(1), en: T0.AddMinutes(2));
            await L("3,2/2", pub: true);
            await L("1/1", st: DeviceMainteabcePlanState.Draft);
            await L("3/1", st: DeviceMainteabcePlanState.Draft, ids: [p[0].Id, p[2].Id]);
        }

        [Fact]
        public async Task Plan_device_list_and_count()
        {
            var p = await Plans();
            await fixture.InsertAsync<IDeviceMainteabcePlanDeviceRepository, DeviceMainteabcePlanDevice>(
                PD(p[1], "n2", true), PD(p[1], "n1", false, "P1x"), PD(p[1], "n0", m: false), PD(p[2], "n3", true, "P1", "W2"), PD(p[0], "n4"));
            Task L(string e, string pf = "", DateTime? bt = null, DateTime? et = null, string df = null, string pl = null, string wc = null, DeviceMainteabcePlanDeviceState? st = null) =>
                In((IDeviceMainteabcePlanDeviceRepository r) => J(e, r.GetListAsync(_tag + pf, bt, et, df, null, pl, wc, st, null), () => r.GetCountAsync(_tag + pf, bt, et, df, null, pl, wc, st), x => x.DeviceName));
            await L("n1,n2,n3/3");
            await L("n1,n2/2", "2");
            await L("n3/1", bt: T0.AddMinutes(2), et: T0.AddMinutes(2));
            await L("n2/1", df: "N2");
            await L("n1/1", df: "n1");
            await L("n1,n2,n3/3", pl: " ", wc: "");
            await L("n2,n3/2", pl: "P1");
            await L("n1,n2/2", wc: "W1");
            await L("n1/1", st: DeviceMainteabcePlanDeviceState.Pending);
        }

        [Fact]
        public async Task Group_list_and_count()
        {
            var a = G("a", _o, DeviceMainteabceGroupState.Disabled);
            await fixture.InsertAsync<IDeviceMainteabceGroupRepository, DeviceMainteabceGroup>(G("b", _o, 0), a, G("c", null, 0));
            Task L(string e, string f = "", Guid? ou = null, DeviceMainteabceGroupState? st = null, List<Guid> ids = null) =>
                In((IDeviceMainteabceGroupRepository r) => J(e, r.GetListAsync(_tag + f, ou, st, ids), () => r.GetCountAsync(_tag + f, ou, st, ids), x => x.Name[8..]));
            await L("a,b,c/3");
            await L("c/1", "c");
            await L("a,b/2", ou: _o);
            await L("b,c/2", st: DeviceMainteabceGroupState.Enabled);
            await L("a/1", st: DeviceMainteabceGroupState.Enabled, ids: [a.Id]);
            await L("/0", ids: []);
        }

        [Fact]
        public async Task Package_get_find_and_list()
        {
            var m = M("m", _o, _s, _d);
            m.Details.Add(new());
            var n = M("n");
            await Add(m, n);
            var k1 = K(m, 5, 0, PackState.NotStarted);
            k1.Devices.Add(new());
            var k2 = K(m, 0, 2, PackState.InProgress);
            await fixture.InsertAsync<IDeviceMainteabcePackageRepository, DeviceMainteabcePackage>(k1, k2, K(n, 0, 0, PackState.Completed));
            var g = await In((IDeviceMainteabcePackageRepository r) => r.GetAsync(k1.Id));
            Assert.Equal((m.Id, 1, 1), (g.Mainteabce.Id, g.Mainteabce.Details.Count, g.Devices.Count));
            await Assert.ThrowsAsync<EntityNotFoundException>(() => In((IDeviceMainteabcePackageRepository r) => r.GetAsync(Guid.NewGuid())));
            Task<Guid?> F(int mo, int da = 0, int w = 0) => In(async (IDeviceMainteabcePackageRepository r) => (await r.FindAsync(m.Id, mo, da, w))?.Id);
            Assert.Equal(k1.Id, await F(3, 5));
            Assert.Equal(k2.Id, await F(3, -1, 2));
            Assert.Null(await F(4));
            Task L(string e, string f = "", PackState[] st = null, Guid? ou = null, Guid? sy = null, Guid? dm = null) =>
                In((IDeviceMainteabcePackageRepository r) => J(e, r.GetListAsync(_tag + f, st, ou, sy, dm), () => r.GetCountAsync(_tag + f, st, ou, sy, dm), x => $"{(int)x.State}"));
            await L("2,1,0/3");
            await L("2/1", "n");
            await L("2,1/2", st: [PackState.InProgress, PackState.Completed]);
            await L("1,0/2", ou: _o);
            await L("1,0/2", sy: _s);
            await L("1,0/2", dm: _d);
        }

        Task Add(params DeviceMainteabce[] m) => fixture.InsertAsync<IDeviceMainteabceRepository, DeviceMainteabce>(m);

        Task<T> In<TR, T>(Func<TR, Task<T>> f) => fixture.InScopeAsync(s => f(s.GetRequiredService<TR>()));

        // Asserts "labels of the listed rows/count".
        static async Task<bool> J<T>(string e, Task<List<T>> l, Func<Task<int>> c, Func<T, string> f)
        {
            Assert.Equal(e, string.Join(",", (await l).Select(f)) + "/" + await c());
            return true;
        }

        DeviceMainteabce M(string n, Guid? o = null, Guid? s = null, Guid? d = null, int min = 0, AuditState au = 0) => new()
        {
            Name = _tag + n, OrganizationUnitId = o, SystemTypeId = s, DeviceInstanceModelId = d, CreationTime = T0.AddMinutes(min),
            AuditState = au, Type = s.HasValue ? DeviceMainteabceType.Periodic : 0
        };

        static DeviceMainteabceDetail D(string n, int sort) => new() { DeviceName = n, Sort = sort };

        // Plans 1, 2, 3 a minute apart: Draft (unpublished), Published, Executing.
        async Task<DeviceMainteabcePlan[]> Plans()
        {
            var p = Enumerable.Range(0, 3).Select(i => new DeviceMainteabcePlan
                { Name = _tag + (i + 1), IsPublish = i > 0, State = (DeviceMainteabcePlanState)i, CreationTime = T0.AddMinutes(i) }).ToArray();
            await fixture.InsertAsync<IDeviceMainteabcePlanRepository, DeviceMainteabcePlan>(p);
            return p;
        }

        static DeviceMainteabcePlanDevice PD(DeviceMainteabcePlan p, string n, bool done = false, string pl = "P1", string wc = "W1", bool m = true) => new()
        {
            DeviceMainteabcePlanId = p.Id, IsMainteabce = m, DeviceName = n, DeviceCode = n.ToUpper(), PlaceOfStorage = pl, WorkCenter = wc,
            State = done ? DeviceMainteabcePlanDeviceState.Completed : 0
        };

        DeviceMainteabceGroup G(string n, Guid? o, DeviceMainteabceGroupState st) => new() { Name = _tag + n, OrganizationUnitId = o, State = st };

        static DeviceMainteabcePackage K(DeviceMainteabce m, int day, int week, PackState st) =>
            new() { DeviceMainteabceId = m.Id, StartMonth = 3, Day = day, Week = week, State = st, CreationTime = T0.AddMinutes((int)st) };
    }
}
