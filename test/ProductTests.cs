using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.ProductTemplates;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Xunit;
using AssetR = Jalrinix.DeviceManagement.Products.IProductTreeAssetRepository;
using CatR = Jalrinix.DeviceManagement.Products.IProductCategoryRepository;
using LevelR = Jalrinix.DeviceManagement.Products.IProductLevelRepository;
using ProdR = Jalrinix.DeviceManagement.Products.IProductRepository;
using TplR = Jalrinix.DeviceManagement.ProductTemplates.IProductTemplateRepository;
using TreeR = Jalrinix.DeviceManagement.Products.IProductTreeRepository;
using TTplR = Jalrinix.DeviceManagement.ProductTemplates.IProductTreeTemplateRepository;

namespace Jalrinix.DeviceManagement.Products
{
    [Collection(DeviceManagementCollection.Name)]
    public class ProductTests
    {
        private readonly DeviceManagementTestFixture _f;

        public ProductTests(DeviceManagementTestFixture fixture)
        {
            _f = fixture;
        }

        private static string Tag() => Guid.NewGuid().ToString("N")[..8];

        private Task<T> In<TR, T>(Func<TR, Task<T>> call) => _f.InScopeAsync(s => call(s.GetRequiredService<TR>()));

        private static List<Guid> Ids<TE>(IEnumerable<TE> list, bool sort = false) where TE : Entity<Guid> =>
            list.Select(x => x.Id).OrderBy(x => sort ? x : Guid.Empty).ToList();

        private async Task<ProductCategory> CategoryAsync()
        {
            var c = new ProductCategory();
            await _f.InsertAsync<CatR, ProductCategory>(c);
            return c;
        }

        // top1 (category, version) > mid (codes t and t+"m", version) > leaf; top2 holds code t; top3 none.
        // Codes run against insertion order, so the list by Code is the array reversed.
        private async Task<ProductTree[]> TreesAsync(string t, Guid? cat = null)
        {
            ProductTree N(int i, Guid? parent = null, params string[] codes)
            {
                var n = new ProductTree { Code = t + (6 - i), Name = "n", PositionNumber = t + i, ParentId = parent, CategoryId = cat };
                foreach (var c in codes) n.ProductTreeAssets.Add(new ProductTreeAsset { AssetCode = c });
                return n;
            }

            var top1 = N(1);
            top1.ProductTreeTemplateId = Guid.NewGuid();
            top1.OptionalDeviceVersions.Add(new OptionalDeviceVersion());
            var top2 = N(2, null, t);
            var top3 = N(3);
            await _f.InsertAsync<TreeR, ProductTree>(top1, top2, top3);
            var mid = N(4, top1.Id, t, t + "m");
            mid.OptionalDeviceVersions.Add(new OptionalDeviceVersion());
            await _f.InsertAsync<TreeR, ProductTree>(mid);
            var leaf = N(5, mid.Id);
            await _f.InsertAsync<TreeR, ProductTree>(leaf);
            return new[] { top1, top2, top3, mid, leaf };
        }

        [Fact]
        public async Task ProductTemplateRepository_counts_sorts_by_creation_then_pages_by_name_and_drops_unknown_ids()
        {
            var t = Tag();
            ProductTemplate Template(string name, int month) => new ProductTemplate { ProductName = name, CreationTime = new DateTime(2026, month, 1) };
            var (january, february, march, april) = (Template(t + "pump A", 1), Template(t + "fan", 2), Template("Heat " + t + "pump B", 3), Template(t + "pump C", 4));
            await _f.InsertAsync<TplR, ProductTemplate>(march, april, february, january);
            Assert.Equal(3, await In((TplR r) => r.GetCountAsync(t + "pump")));
            Assert.Equal(Ids(new[] { january, march }), Ids(await In((TplR r) => r.GetListAsync(t + "pump", 0, 2))));
            Assert.Equal(Ids(new[] { april }), Ids(await In((TplR r) => r.GetListAsync(t + "pump", 2, 2))));
            var byIds = await In((TplR r) => r.GetListAsync(new List<Guid> { january.Id, Guid.NewGuid() }));
            Assert.Equal(january.Id, Assert.Single(byIds).Id);
        }

        [Fact]
        public async Task ProductTreeTemplateRepository_walks_up_and_down_the_tree()
        {
            var t = Tag();
            ProductTreeTemplate N(Guid? parent, int sortNum) => new ProductTreeTemplate { NodeName = t, ParentId = parent, SortNum = sortNum };
            var root = N(null, 2);
            root.OptionalDeviceVersions.Add(new OptionalDeviceVersion());
            await _f.InsertAsync<TTplR, ProductTreeTemplate>(root);
            var child = N(root.Id, 4);
            await _f.InsertAsync<TTplR, ProductTreeTemplate>(child);
            var leaf = N(child.Id, 1);
            var orphan = N(Guid.NewGuid(), 3);
            await _f.InsertAsync<TTplR, ProductTreeTemplate>(leaf, orphan);
            var tpl = new ProductTemplate { ProductName = t, ProductTreeTemplateId = root.Id };
            await _f.InsertAsync<TplR, ProductTemplate>(tpl);

            Assert.Single((await In((TTplR r) => r.FindAsync(root.Id, CancellationToken.None))).OptionalDeviceVersions);
            Assert.Equal(tpl.Id, (await In((TTplR r) => r.FindProductTemplateAsync(leaf.Id))).Id);
            Assert.Equal(tpl.Id, (await In((TTplR r) => r.FindProductTemplateAsync(root.Id))).Id);
            Assert.Null(await In((TTplR r) => r.FindProductTemplateAsync(Guid.NewGuid())));
            Assert.Null(await In((TTplR r) => r.FindProductTemplateAsync(orphan.Id)));
            Assert.Equal(new[] { child.Id }, Ids(await In((TTplR r) => r.GetChildrenAsync(root.Id))));
            Assert.Equal(new[] { child.Id, leaf.Id }, Ids(await In((TTplR r) => r.GetChildrenAsync(root.Id, true))));
            Assert.Equal(4, await In((TTplR r) => r.GetCountAsync(t)));
            Assert.Equal(new[] { child.Id, orphan.Id }, Ids(await In((TTplR r) => r.GetListAsync(t, 0, 2))));
            Assert.Equal(new[] { root.Id, leaf.Id }, Ids(await In((TTplR r) => r.GetListAsync(t, 2, 2))));
            Assert.Equal(child.Id, Assert.Single(await In((TTplR r) => r.GetListByParentIdAsync(root.Id))).Id);
            Assert.Equal(new[] { root.Id, child.Id, leaf.Id }, Ids(await In((TTplR r) => r.GetWithChildrenAsync(root.Id, true))));
            await Assert.ThrowsAsync<EntityNotFoundException>(() => In((TTplR r) => r.GetWithChildrenAsync(Guid.NewGuid())));
        }

        [Fact]
        public async Task ProductLevelRepository_matches_a_name_inside_the_filter()
        {
            var t = Tag();
            var a = new ProductLevel { Name = "A" + t };
            await _f.InsertAsync<LevelR, ProductLevel>(a, new ProductLevel { Name = "Level A" + t + "x" });
            Assert.Equal(a.Id, Assert.Single(await In((LevelR r) => r.GetListAsync("Level A" + t))).Id);
            Assert.Equal(1, await In((LevelR r) => r.GetCountAsync("Level A" + t)));
        }

        [Fact]
        public async Task ProductCategoryRepository_stores_and_reads()
        {
            var c = await CategoryAsync();
            Assert.Equal(c.Id, (await In((CatR r) => r.GetAsync(c.Id))).Id);
        }

        [Fact]
        public async Task ProductRepository_filters_by_template_text_position_and_asset_code()
        {
            var t = Tag();
            var cat = await CategoryAsync();
            var tpl = new ProductTemplate { ProductName = t };
            await _f.InsertAsync<TplR, ProductTemplate>(tpl);
            var tr = await TreesAsync(t);
            Product P(int i, Guid? tp) => new Product { Name = t + i, Code = "c", PositionNumber = t + i, TreeId = tr[i].Id, CategoryId = cat.Id, ProductTemplateId = tp };
            var p = new[] { P(0, tpl.Id), P(1, tpl.Id), P(2, tpl.Id), P(4, tpl.Id), P(1, null) };
            await _f.InsertAsync<ProdR, Product>(p);
            Task<List<Product>> L(string f = null, string pos = null, string code = null, Guid? tp = null, bool d = false) =>
                In((ProdR r) => r.GetListAsync(f, pos, tp ?? tpl.Id, code, includeDetails: d));

            Assert.Equal(4, await In((ProdR r) => r.GetCountByTemplateIdAsync(tpl.Id)));
            Assert.Equal(Ids(p.Take(4), true), Ids(await In((ProdR r) => r.GetListAllByTemplateIdAsync(tpl.Id)), true));
            Assert.Equal(Ids(p.Take(2), true), Ids(await L(code: t), true));
            Assert.Equal(2, await In((ProdR r) => r.GetCountAsync(null, null, tpl.Id, t)));
            Assert.Empty(await L(code: t + "none"));
            Assert.Equal(p[1].Id, Assert.Single(await L(t + 1)).Id);
            Assert.Equal(2, await In((ProdR r) => r.GetCountAsync(t + 1)));
            Assert.Equal(p[2].Id, Assert.Single(await L(pos: t + 2)).Id);
            Assert.Empty(await L(pos: t));
            Assert.All(await L(d: true), x => Assert.True(x.Category != null && x.ProductTemplate != null));
            Assert.Null((await L())[0].Category);
        }

        [Fact]
        public async Task ProductTreeAssetRepository_gives_one_row_per_node_holding_the_code()
        {
            var t = Tag();
            var tr = await TreesAsync(t);
            var rows = await In((AssetR r) => r.GetListAsync(t));
            Assert.Equal(Ids(new[] { tr[1], tr[3] }, true), rows.Select(x => x.ProductTreeId).OrderBy(x => x));
        }

        [Fact]
        public async Task ProductTreeRepository_finds_lists_and_walks_nodes()
        {
            var t = Tag();
            var cat = await CategoryAsync();
            var tr = await TreesAsync(t, cat.Id);
            var (top, mid, leaf) = (tr[0], tr[3], tr[4]);

            var found = await In((TreeR r) => r.FindAsync(top.Id));
            Assert.True(found.Category != null && found.OptionalDeviceVersions.Count == 1);
            Assert.Null((await In((TreeR r) => r.FindAsync(top.Id, false))).Category);
            Assert.Equal(mid.Id, (await In((TreeR r) => r.FindByDeviceAsync(t + "m"))).Id);
            Assert.Equal(top.Id, (await In((TreeR r) => r.FindByTemplateIdAsync(top.ProductTreeTemplateId))).Id);
            Assert.Equal(new[] { mid.Id }, Ids(await In((TreeR r) => r.GetChildrenAsync(top.Id))));
            Assert.Equal(new[] { mid.Id, leaf.Id }, Ids(await In((TreeR r) => r.GetChildrenAsync(top.Id, true))));
            Assert.Equal(Ids(Enumerable.Reverse(tr)), Ids(await In((TreeR r) => r.GetListAsync(t))));
            Assert.Equal(5, await In((TreeR r) => r.GetCountAsync(t)));
            Assert.Equal(1, await In((TreeR r) => r.GetCountAsync(t, t + 2)));
            Assert.Equal(tr[1].Id, Assert.Single(await In((TreeR r) => r.GetListAsync(t, t + 2))).Id);
            Assert.Empty(await In((TreeR r) => r.GetListAsync(t, t)));
            Assert.Equal(2, (await In((TreeR r) => r.GetListByIdsAsync(new List<Guid> { top.Id, leaf.Id, Guid.NewGuid() }))).Count);
            var kid = Assert.Single(await In((TreeR r) => r.GetListByParentIdAsync(top.Id)));
            Assert.True(kid.ProductTreeAssets.Count == 2 && kid.OptionalDeviceVersions.Count == 1);
            Assert.Equal(new[] { top.Id, mid.Id, leaf.Id }, Ids(await In((TreeR r) => r.GetWithChildrenAsync(top.Id, true))));
        }
    }
}
