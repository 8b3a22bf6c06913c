/*
 * Tests for the product repositories: templates, tree templates, levels, products, tree assets and
 * product trees. SeedTreesAsync stores a category and a four-node forest (two roots, a middle node
 * under the first root, a leaf under the middle), each node with one optional device version and
 * some asset codes; the product, asset and tree tests all start from it. IdsOf turns results into
 * id lists, compared in order with Assert.Equal or, as sets, with a strict Assert.Equivalent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.Products;
using Jalrinix.DeviceManagement.ProductTemplates;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// Shares the collection's fixture and database with the other repository test classes.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class ProductTests
    {
        private readonly DeviceManagementTestFixture _fixture;

        public ProductTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Holds the four seeded nodes so tests can deconstruct just the ones they need.
        /// </summary>
        private record SeededTrees(ProductTree FirstRoot, ProductTree SecondRoot, ProductTree Middle, ProductTree Leaf);

        private static List<Guid> IdsOf(IEnumerable<Entity<Guid>> entities) => entities.Select(entity => entity.Id).ToList();

        // Codes run against the insertion order, so sorted by Code the nodes come reversed.
        private async Task<SeededTrees> SeedTreesAsync(string tag)
        {
            // The category is stored first so every node can point at it; detailed lookups are
            // expected to load it.
            var category = new ProductCategory();
            await _fixture.InsertAsync<IProductCategoryRepository, ProductCategory>(category);

            async Task<ProductTree> InsertNodeAsync(int number, Guid? parentId, params string[] assetCodes)
            {
                // Node 1 gets Code tag+"4" and PositionNumber tag+"1", node 4 gets Code tag+"1";
                // each node gets its own random template id.
                var node = new ProductTree { Code = tag + (5 - number), PositionNumber = tag + number, ParentId = parentId, CategoryId = category.Id, ProductTreeTemplateId = Guid.NewGuid() };
                node.OptionalDeviceVersions.Add(new OptionalDeviceVersion());
                node.ProductTreeAssets = assetCodes.Select(assetCode => new ProductTreeAsset { AssetCode = assetCode }).ToList();
                await _fixture.InsertAsync<IProductTreeRepository, ProductTree>(node);
                return node;
            }

            // firstRoot holds no asset code, secondRoot holds tag, middle holds tag and tag+"m",
            // and the leaf holds none.
            var firstRoot = await InsertNodeAsync(1, null);
            var secondRoot = await InsertNodeAsync(2, null, tag);
            var middle = await InsertNodeAsync(3, firstRoot.Id, tag, tag + "m");
            return new SeededTrees(firstRoot, secondRoot, middle, await InsertNodeAsync(4, middle.Id));
        }

        [Fact]
        public async Task ProductTemplateRepository_pages_by_name_oldest_first_and_skips_unknown_ids()
        {
            var tag = _fixture.NewTag();
            ProductTemplate NewTemplate(string name, int month) => new() { ProductName = name, CreationTime = new DateTime(2026, month, 1) };

            // Inserted out of creation order; the fan does not match the filter.
            var january = NewTemplate(tag + "pump A", 1);
            var march = NewTemplate("Heat " + tag + "pump B", 3);
            var april = NewTemplate(tag + "pump C", 4);
            await _fixture.InsertAsync<IProductTemplateRepository, ProductTemplate>(march, april, NewTemplate(tag + "fan", 2), january);

            // "Heat "+tag+"pump B" still counts, so the filter matches inside the name, not only
            // at its start.
            Assert.Equal(3, await _fixture.CallAsync((IProductTemplateRepository repository) => repository.GetCountAsync(tag + "pump")));
            // Oldest first the matches run january, march, april; skipping two and taking two
            // leaves april alone.
            Assert.Equal(april.Id, Assert.Single(await _fixture.CallAsync((IProductTemplateRepository repository) => repository.GetListAsync(tag + "pump", 2, 2))).Id);
            // The unknown id is skipped rather than raising.
            Assert.Equal(january.Id, Assert.Single(await _fixture.CallAsync((IProductTemplateRepository repository) => repository.GetListAsync(new List<Guid> { january.Id, Guid.NewGuid() }))).Id);
        }

        [Fact]
        public async Task ProductTreeTemplateRepository_walks_the_tree_and_pages_by_SortNum_descending()
        {
            var tag = _fixture.NewTag();
            async Task<ProductTreeTemplate> InsertNodeAsync(Guid? parentId, int sortNum)
            {
                var node = new ProductTreeTemplate { NodeName = tag, ParentId = parentId, SortNum = sortNum, OptionalDeviceVersions = { new OptionalDeviceVersion() } };
                await _fixture.InsertAsync<IProductTreeTemplateRepository, ProductTreeTemplate>(node);
                return node;
            }

            // The orphan's parent does not exist. SortNum runs against insertion order.
            var root = await InsertNodeAsync(null, 2);
            var child = await InsertNodeAsync(root.Id, 4);
            var leaf = await InsertNodeAsync(child.Id, 1);
            var orphan = await InsertNodeAsync(Guid.NewGuid(), 3);
            var template = new ProductTemplate { ProductTreeTemplateId = root.Id };
            await _fixture.InsertAsync<IProductTemplateRepository, ProductTemplate>(template);

            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IProductTreeTemplateRepository>();
                Assert.Single((await repository.FindAsync(root.Id, cancellationToken: default)).OptionalDeviceVersions);
                // The leaf's template is found by walking up leaf, child, root to the template
                // stored with the root's id.
                Assert.Equal(template.Id, (await repository.FindProductTemplateAsync(leaf.Id)).Id);
                // The walk from the orphan reaches a parent id with no row and gives null.
                Assert.Null(await repository.FindProductTemplateAsync(orphan.Id));
                Assert.Equal(child.Id, Assert.Single(await repository.GetChildrenAsync(root.Id)).Id);
                // With true the children are collected recursively, child then leaf; without it
                // only the direct child.
                Assert.Equal(new[] { child.Id, leaf.Id }, IdsOf(await repository.GetChildrenAsync(root.Id, true)));
                Assert.Equal(4, await repository.GetCountAsync(tag));
                // From the descending order child, orphan, root, leaf, skipping two and taking two
                // leaves root then leaf.
                Assert.Equal(new[] { root.Id, leaf.Id }, IdsOf(await repository.GetListAsync(tag, 2, 2)));
                Assert.Equal(child.Id, Assert.Single(await repository.GetListByParentIdAsync(root.Id)).Id);
                // The result starts with the root itself, then its descendants.
                Assert.Equal(new[] { root.Id, child.Id, leaf.Id }, IdsOf(await repository.GetWithChildrenAsync(root.Id, true)));
                await Assert.ThrowsAsync<EntityNotFoundException>(() => repository.GetWithChildrenAsync(Guid.NewGuid()));
                return true;
            });
        }

        [Fact]
        public async Task ProductLevelRepository_matches_levels_named_inside_the_filter()
        {
            var tag = _fixture.NewTag();
            // Matching runs the other way here: "A"+tag lies inside the filter "Level A"+tag and
            // matches, while "Level A"+tag+"x" contains the filter and does not.
            var level = new ProductLevel { Name = "A" + tag };
            await _fixture.InsertAsync<IProductLevelRepository, ProductLevel>(level, new ProductLevel { Name = "Level A" + tag + "x" });

            Assert.Equal(level.Id, Assert.Single(await _fixture.CallAsync((IProductLevelRepository repository) => repository.GetListAsync("Level A" + tag))).Id);
            Assert.Equal(1, await _fixture.CallAsync((IProductLevelRepository repository) => repository.GetCountAsync("Level A" + tag)));
        }

        [Fact]
        public async Task ProductRepository_filters_by_template_text_position_and_asset_code_of_the_root()
        {
            var tag = _fixture.NewTag();
            var (firstRoot, secondRoot, _, leaf) = await SeedTreesAsync(tag);
            var template = new ProductTemplate();
            await _fixture.InsertAsync<IProductTemplateRepository, ProductTemplate>(template);
            // A product copies its node's Code as Name, so onFirstRoot is named tag+"4" with
            // position tag+"1".
            Product NewProduct(ProductTree tree, Guid? templateId) => new() { Name = tree.Code, PositionNumber = tree.PositionNumber, TreeId = tree.Id, CategoryId = tree.CategoryId, ProductTemplateId = templateId };

            // Code tag is on secondRoot and below firstRoot; only roots match, so not onLeaf.
            var onFirstRoot = NewProduct(firstRoot, template.Id);
            var onSecondRoot = NewProduct(secondRoot, template.Id);
            var onLeaf = NewProduct(leaf, template.Id);
            var withoutTemplate = NewProduct(secondRoot, null);
            await _fixture.InsertAsync<IProductRepository, Product>(onFirstRoot, onSecondRoot, onLeaf, withoutTemplate);

            // Without includeDetails the Category navigation stays null.
            Assert.All(await _fixture.CallAsync((IProductRepository repository) => repository.GetListAsync(productTemplateId: template.Id)), product => Assert.Null(product.Category));
            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IProductRepository>();
                Assert.All(await repository.GetListAsync(productTemplateId: template.Id, includeDetails: true), product => Assert.True(product.Category != null && product.ProductTemplate != null));
                Assert.Equal(3, await repository.GetCountByTemplateIdAsync(template.Id));
                // withoutTemplate has no template id, so only the other three belong to the
                // template.
                Assert.Equivalent(IdsOf(new[] { onFirstRoot, onSecondRoot, onLeaf }), IdsOf(await repository.GetListAllByTemplateIdAsync(template.Id)), true);
                Assert.Equivalent(IdsOf(new[] { onFirstRoot, onSecondRoot }), IdsOf(await repository.GetListAsync(null, null, template.Id, tag)), true);
                Assert.Equal(2, await repository.GetCountAsync(null, null, template.Id, tag));
                // No node holds tag+"none", so nothing matches, even though tag+"m" starts with
                // tag.
                Assert.Empty(await repository.GetListAsync(null, null, template.Id, tag + "none"));
                // The name tag+"3" belongs to both products on secondRoot, including the one
                // without a template.
                Assert.Equivalent(IdsOf(new[] { onSecondRoot, withoutTemplate }), IdsOf(await repository.GetListAsync(onSecondRoot.Name)), true);
                // The position filter picks onFirstRoot; onLeaf is named tag+"1" but has position
                // tag+"4".
                Assert.Equal(onFirstRoot.Id, Assert.Single(await repository.GetListAsync(null, onFirstRoot.PositionNumber, template.Id)).Id);
                // The bare tag is no product's position, so positions match exactly, not by
                // containment.
                Assert.Empty(await repository.GetListAsync(null, tag, template.Id));
                return true;
            });
        }

        [Fact]
        public async Task ProductTreeAssetRepository_gives_a_row_per_node_holding_the_exact_code()
        {
            var tag = _fixture.NewTag();
            var (_, secondRoot, middle, _) = await SeedTreesAsync(tag);

            var rows = await _fixture.CallAsync((IProductTreeAssetRepository repository) => repository.GetListAsync(tag));
            // middle holds tag and tag+"m" but gives a single row, so codes match exactly and each
            // node appears once.
            Assert.Equivalent(IdsOf(new[] { secondRoot, middle }), rows.Select(row => row.ProductTreeId), true);
        }

        [Fact]
        public async Task ProductTreeRepository_finds_lists_by_code_and_walks_down_a_root()
        {
            var tag = _fixture.NewTag();
            var (firstRoot, secondRoot, middle, leaf) = await SeedTreesAsync(tag);

            // Passing false skips the details and leaves Category null.
            Assert.Null((await _fixture.CallAsync((IProductTreeRepository repository) => repository.FindAsync(firstRoot.Id, false))).Category);
            await _fixture.InScopeAsync(async services =>
            {
                var repository = services.GetRequiredService<IProductTreeRepository>();
                var withDetails = await repository.FindAsync(firstRoot.Id);
                Assert.NotNull(withDetails.Category);
                Assert.Single(withDetails.OptionalDeviceVersions);
                // tag+"m" is held only by middle's assets.
                Assert.Equal(middle.Id, (await repository.FindByDeviceAsync(tag + "m")).Id);
                Assert.Equal(firstRoot.Id, (await repository.FindByTemplateIdAsync(firstRoot.ProductTreeTemplateId)).Id);
                Assert.Equal(middle.Id, Assert.Single(await repository.GetChildrenAsync(firstRoot.Id)).Id);
                Assert.Equal(IdsOf(new[] { middle, leaf }), IdsOf(await repository.GetChildrenAsync(firstRoot.Id, true)));
                // Sorted by Code ascending: leaf tag+"1", middle tag+"2", secondRoot tag+"3",
                // firstRoot tag+"4".
                Assert.Equal(IdsOf(new[] { leaf, middle, secondRoot, firstRoot }), IdsOf(await repository.GetListAsync(tag)));
                Assert.Equal(4, await repository.GetCountAsync(tag));
                // The second argument matches PositionNumber exactly; only secondRoot has tag+"2".
                Assert.Equal(1, await repository.GetCountAsync(tag, tag + 2));
                Assert.Equal(secondRoot.Id, Assert.Single(await repository.GetListAsync(tag, tag + 2)).Id);
                Assert.Empty(await repository.GetListAsync(tag, tag));
                // The unknown id is skipped; firstRoot and leaf come back in any order.
                Assert.Equivalent(IdsOf(new[] { firstRoot, leaf }), IdsOf(await repository.GetListByIdsAsync(new List<Guid> { firstRoot.Id, leaf.Id, Guid.NewGuid() })), true);
                var child = Assert.Single(await repository.GetListByParentIdAsync(firstRoot.Id));
                // Nodes listed by parent come with their assets and device versions; middle holds
                // two asset codes.
                Assert.Equal(2, child.ProductTreeAssets.Count);
                Assert.Single(child.OptionalDeviceVersions);
                // The result starts with the root itself, then middle and leaf.
                Assert.Equal(IdsOf(new[] { firstRoot, middle, leaf }), IdsOf(await repository.GetWithChildrenAsync(firstRoot.Id, true)));
                return true;
            });
        }
    }
}
