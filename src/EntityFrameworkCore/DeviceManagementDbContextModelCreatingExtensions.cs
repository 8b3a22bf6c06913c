/*
 * Builds the EF Core model for the device management entities from a single options object. Every
 * entity gets a table named by the prefix plus a plural name and placed in the options' schema.
 * Parent entities declare their child collections with HasMany, and references to shared rows use
 * one-sided HasOne links. Callers pass in their DbContext's ModelBuilder, so changing the prefix
 * or the schema renames or moves every table here at once, including the shared users table.
 */
using System;
using Jalrinix.AbpExtensions.Users;
using Jalrinix.DeviceManagement.Audits;
using Jalrinix.DeviceManagement.DeviceAccessories;
using Jalrinix.DeviceManagement.DeviceCheck;
using Jalrinix.DeviceManagement.DeviceFailures;
using Jalrinix.DeviceManagement.DeviceMainteabces;
using Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans;
using Jalrinix.DeviceManagement.DeviceMainteabces.Groups;
using Jalrinix.DeviceManagement.DeviceMainteabces.Packages;
using Jalrinix.DeviceManagement.DeviceReviews;
using Jalrinix.DeviceManagement.Devices;
using Jalrinix.DeviceManagement.FailureModes;
using Jalrinix.DeviceManagement.FaultReviewing;
using Jalrinix.DeviceManagement.ProcessInstances;
using Jalrinix.DeviceManagement.ProductTemplates;
using Jalrinix.DeviceManagement.Products;
using Jalrinix.DeviceManagement.Professions;
using Jalrinix.DeviceManagement.RiskAssessments;
using Jalrinix.DeviceManagement.RiskRanks;
using Jalrinix.DeviceManagement.Suppliers;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.EntityFrameworkCore;

/// <summary>
/// Maps the device management entities: one table each, named by the options' prefix and placed in
/// their schema, with the relations whose keys EF Core would not find by itself.
/// </summary>
public static class DeviceManagementDbContextModelCreatingExtensions
{
    /// <summary>
    /// optionsAction may be null; the options object then keeps its default prefix and schema.
    /// </summary>
    public static void ConfigureDeviceManagement(
        this ModelBuilder builder,
        Action<DeviceManagementModelBuilderConfigurationOptions> optionsAction = null)
    {
        var options = new DeviceManagementModelBuilderConfigurationOptions();
        // The callback runs before any mapping, so its values reach every ToTable call below. With
        // TablePrefix "Dm", for example, Supplier is stored in "DmSuppliers".
        optionsAction?.Invoke(options);

        // Suppliers
        builder.Entity<Supplier>(b =>
        {
            // A null Schema leaves the table in the database's default schema.
            b.ToTable(options.TablePrefix + "Suppliers", options.Schema);
        });

        // Devices
        builder.Entity<Device>(b =>
        {
            b.ToTable(options.TablePrefix + "Devices", options.Schema);
            // WithMany() with no argument means DeviceCategory has no collection of devices; the
            // link exists only from the device side, through CategoryId.
            b.HasOne(x => x.Category).WithMany().HasForeignKey(x => x.CategoryId);
            // The same one-sided link goes from Device to Supplier through SupplierId.
            b.HasOne(x => x.Supplier).WithMany().HasForeignKey(x => x.SupplierId);
        });

        builder.Entity<DeviceCategory>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceCategories", options.Schema);
        });

        // DeviceAccessories
        builder.Entity<DeviceAccessory>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceAccessories", options.Schema);
        });

        // DeviceCheck
        builder.Entity<DeviceCheckPlan>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceCheckPlans", options.Schema);
            // The details and results of a check plan each point back through a DeviceCheckPlanId
            // column in their own table, and neither child has a navigation to the plan.
            b.HasMany(x => x.DeviceCheckDetails).WithOne().HasForeignKey(x => x.DeviceCheckPlanId);
            b.HasMany(x => x.DeviceCheckResults).WithOne().HasForeignKey(x => x.DeviceCheckPlanId);
        });

        builder.Entity<DeviceCheckDetail>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceCheckDetails", options.Schema);
        });

        builder.Entity<DeviceCheckResult>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceCheckResults", options.Schema);
        });

        // Professions
        builder.Entity<Profession>(b =>
        {
            b.ToTable(options.TablePrefix + "Professions", options.Schema);
        });

        // ProcessInstances
        builder.Entity<ProcessInstanceRelation>(b =>
        {
            b.ToTable(options.TablePrefix + "ProcessInstanceRelations", options.Schema);
        });

        // FailureModes
        builder.Entity<FailureMode>(b =>
        {
            b.ToTable(options.TablePrefix + "FailureModes", options.Schema);
        });

        builder.Entity<DeviceFailureMode>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceFailureModes", options.Schema);
        });

        builder.Entity<FailureReason>(b =>
        {
            b.ToTable(options.TablePrefix + "FailureReasons", options.Schema);
            // Starts a two-step chain: a failure reason owns its measures, and each measure owns
            // its file relations.
            b.HasMany(x => x.FailureReasonMeasures).WithOne().HasForeignKey(x => x.FailureReasonId);
        });

        builder.Entity<FailureReasonMeasure>(b =>
        {
            b.ToTable(options.TablePrefix + "FailureReasonMeasures", options.Schema);
            // This is the second step of the chain; each file relation keeps the
            // FailureReasonMeasureId of the measure it belongs to.
            b.HasMany(x => x.FailureMeasureFileRelations).WithOne().HasForeignKey(x => x.FailureReasonMeasureId);
        });

        builder.Entity<FailureMeasureFileRelation>(b =>
        {
            b.ToTable(options.TablePrefix + "FailureMeasureFileRelations", options.Schema);
        });

        // DeviceFailures
        builder.Entity<DeviceFailureLogging>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceFailureLoggings", options.Schema);
        });

        // FaultReviewing
        builder.Entity<DeviceFaultReview>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceFaultReviews", options.Schema);
            // Many fault reviews can point to one risk rank, and the rank has no list of reviews.
            b.HasOne(x => x.RiskRank).WithMany().HasForeignKey(x => x.RiskRankId);
            // The generic HasForeignKey<FaultEvaluation> makes FaultEvaluation the dependent side,
            // which holds FaultReviewId. In a one-to-one link EF Core cannot infer which end
            // carries the key unless it is named.
            b.HasOne(x => x.FaultEvaluation).WithOne().HasForeignKey<FaultEvaluation>(x => x.FaultReviewId);
        });

        builder.Entity<FaultEvaluation>(b =>
        {
            b.ToTable(options.TablePrefix + "FaultEvaluations", options.Schema);
            // The evaluation in turn owns its executions through FaultEvaluationId.
            b.HasMany(x => x.FaultEvaluationExecutions).WithOne().HasForeignKey(x => x.FaultEvaluationId);
        });

        builder.Entity<FaultEvaluationExecution>(b =>
        {
            b.ToTable(options.TablePrefix + "FaultEvaluationExecutions", options.Schema);
        });

        // RiskAssessments
        builder.Entity<RiskAssessment>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskAssessments", options.Schema);
        });

        builder.Entity<RiskAssessmentResult>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskAssessmentResults", options.Schema);
        });

        builder.Entity<RiskAssessmentCalcResult>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskAssessmentCalcResults", options.Schema);
        });

        builder.Entity<RiskLatitude>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskLatitudes", options.Schema);
            // LatitudeId does not follow the RiskLatitudeId naming convention, so it is named
            // here. Because it is a non-nullable Guid, the link is required, and by EF Core's
            // default deleting a dimension cascades to its ranges.
            b.HasMany(x => x.RiskLatitudeScopes).WithOne().HasForeignKey(x => x.LatitudeId);
        });

        builder.Entity<RiskLatitudeScope>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskLatitudeScopes", options.Schema);
            // Completes the chain from dimension to range to grading, which lets a dimension be
            // read together with its ranges and their gradings.
            b.HasMany(x => x.RiskLatitudeScopeGradings).WithOne().HasForeignKey(x => x.RiskLatitudeScopeId);
        });

        builder.Entity<RiskLatitudeScopeGrading>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskLatitudeScopeGradings", options.Schema);
        });

        // RiskRanks
        builder.Entity<RiskRank>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskRanks", options.Schema);
            // The key property is named RiskRanScopeId, which convention would not pair with the
            // RiskRankScope navigation. Several ranks may share one range row.
            b.HasOne(x => x.RiskRankScope).WithMany().HasForeignKey(x => x.RiskRanScopeId);
        });

        builder.Entity<RiskRankScope>(b =>
        {
            b.ToTable(options.TablePrefix + "RiskRankScopes", options.Schema);
        });

        // Maintenance standards and work orders
        builder.Entity<DeviceMainteabce>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabces", options.Schema);
            // A maintenance standard owns three child lists, each keyed back by
            // DeviceMainteabceId.
            b.HasMany(x => x.Details).WithOne().HasForeignKey(x => x.DeviceMainteabceId);
            b.HasMany(x => x.Sops).WithOne().HasForeignKey(x => x.DeviceMainteabceId);
            b.HasMany(x => x.Articles).WithOne().HasForeignKey(x => x.DeviceMainteabceId);
        });

        builder.Entity<DeviceMainteabceDetail>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceDetails", options.Schema);
        });

        builder.Entity<DeviceMainteabceSop>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceSops", options.Schema);
        });

        builder.Entity<DeviceMainteabceArticle>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceArticles", options.Schema);
        });

        builder.Entity<DeviceMainteabceWorkOrder>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceWorkOrders", options.Schema);
            // The navigation is named Mainteabce while the key is DeviceMainteabceId, so the pair
            // is named explicitly. The standard holds no list of work orders.
            b.HasOne(x => x.Mainteabce).WithMany().HasForeignKey(x => x.DeviceMainteabceId);
            // These four collections hang off the work order, each keyed by
            // DeviceMainteabceWorkOrderId in its child table.
            b.HasMany(x => x.DeviceMainteabceWorkOrderTeamworkers).WithOne().HasForeignKey(x => x.DeviceMainteabceWorkOrderId);
            b.HasMany(x => x.Articles).WithOne().HasForeignKey(x => x.DeviceMainteabceWorkOrderId);
            b.HasMany(x => x.AuditRecords).WithOne().HasForeignKey(x => x.DeviceMainteabceWorkOrderId);
            b.HasMany(x => x.Devices).WithOne().HasForeignKey(x => x.DeviceMainteabceWorkOrderId);
        });

        builder.Entity<DeviceMainteabceWorkOrderTeamworker>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceWorkOrderTeamworkers", options.Schema);
        });

        builder.Entity<DeviceMainteabceWorkOrderArticle>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceWorkOrderArticles", options.Schema);
        });

        builder.Entity<DeviceMainteabceWorkOrderDevice>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceWorkOrderDevices", options.Schema);
        });

        builder.Entity<AuditRecord>(b =>
        {
            b.ToTable(options.TablePrefix + "AuditRecords", options.Schema);
        });

        builder.Entity<DeviceMainteabceWorkOrderResult>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceWorkOrderResults", options.Schema);
            // Spare parts belong to one work order result.
            b.HasMany(x => x.SpareParts).WithOne().HasForeignKey(x => x.DeviceMainteabceWorkOrderResultId);
        });

        builder.Entity<DeviceMainteabceWorkOrderResultSparePart>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceWorkOrderResultSpareParts", options.Schema);
        });

        // Maintenance plans, groups and packages
        builder.Entity<DeviceMainteabcePlan>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabcePlans", options.Schema);
        });

        builder.Entity<DeviceMainteabcePlanDevice>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabcePlanDevices", options.Schema);
        });

        builder.Entity<DeviceMainteabceGroup>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabceGroups", options.Schema);
        });

        builder.Entity<DeviceMainteabcePackage>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabcePackages", options.Schema);
            // A package refers to a standard in the same way a work order does.
            b.HasOne(x => x.Mainteabce).WithMany().HasForeignKey(x => x.DeviceMainteabceId);
            // Devices in a package are keyed by DeviceMainteabcePackageId.
            b.HasMany(x => x.Devices).WithOne().HasForeignKey(x => x.DeviceMainteabcePackageId);
        });

        builder.Entity<DeviceMainteabcePackageDevice>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceMainteabcePackageDevices", options.Schema);
        });

        // Device reviews
        builder.Entity<DeviceReview>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceReviews", options.Schema);
            b.HasMany(x => x.DeviceReviewUsers).WithOne().HasForeignKey(x => x.DeviceReviewId);
            // Review results use the column ReviewId rather than DeviceReviewId.
            b.HasMany(x => x.DeviceReviewResults).WithOne().HasForeignKey(x => x.ReviewId);
            b.HasMany(x => x.AuditLoggings).WithOne().HasForeignKey(x => x.DeviceReviewId);
        });

        builder.Entity<DeviceReviewResult>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceReviewResults", options.Schema);
            // A review result owns its scopes through DeviceReviewResultId.
            b.HasMany(x => x.DeviceReviewScopes).WithOne().HasForeignKey(x => x.DeviceReviewResultId);
        });

        builder.Entity<DeviceReviewScope>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceReviewScopes", options.Schema);
        });

        builder.Entity<DeviceReviewUser>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceReviewUsers", options.Schema);
        });

        builder.Entity<DeviceReviewAuditLogging>(b =>
        {
            b.ToTable(options.TablePrefix + "DeviceReviewAuditLoggings", options.Schema);
        });

        // Products and product templates
        builder.Entity<ProductCategory>(b =>
        {
            b.ToTable(options.TablePrefix + "ProductCategories", options.Schema);
        });

        builder.Entity<ProductLevel>(b =>
        {
            b.ToTable(options.TablePrefix + "ProductLevels", options.Schema);
        });

        builder.Entity<Product>(b =>
        {
            b.ToTable(options.TablePrefix + "Products", options.Schema);
            // Both links from a product are one-sided; the category and the template keep no list
            // of products.
            b.HasOne(x => x.Category).WithMany().HasForeignKey(x => x.CategoryId);
            b.HasOne(x => x.ProductTemplate).WithMany().HasForeignKey(x => x.ProductTemplateId);
        });

        builder.Entity<ProductTree>(b =>
        {
            b.ToTable(options.TablePrefix + "ProductTrees", options.Schema);
            b.HasOne(x => x.Category).WithMany().HasForeignKey(x => x.CategoryId);
            // OptionalDeviceVersion.ProductTreeId is nullable, so the link is optional. With the
            // mapping for ProductTreeTemplate, a single table holds versions for both tree nodes
            // and template nodes.
            b.HasMany(x => x.OptionalDeviceVersions).WithOne().HasForeignKey(x => x.ProductTreeId);
            // Assets hang off the node through ProductTreeId.
            b.HasMany(x => x.ProductTreeAssets).WithOne().HasForeignKey(x => x.ProductTreeId);
        });

        builder.Entity<ProductTreeAsset>(b =>
        {
            b.ToTable(options.TablePrefix + "ProductTreeAssets", options.Schema);
            // ProductTreeAsset has no Id, and EF Core needs a declared key. The pair matches
            // GetKeys, so one node cannot hold the same asset code twice.
            b.HasKey(x => new { x.ProductTreeId, x.AssetCode });
        });

        builder.Entity<OptionalDeviceVersion>(b =>
        {
            b.ToTable(options.TablePrefix + "OptionalDeviceVersions", options.Schema);
        });

        builder.Entity<ProductTemplate>(b =>
        {
            b.ToTable(options.TablePrefix + "ProductTemplates", options.Schema);
        });

        builder.Entity<ProductTreeTemplate>(b =>
        {
            b.ToTable(options.TablePrefix + "ProductTreeTemplates", options.Schema);
            b.HasMany(x => x.OptionalDeviceVersions).WithOne().HasForeignKey(x => x.ProductTreeTemplateId);
        });

        // The shared user entity is stored in this database too (see UserRepository).
        builder.Entity<JalrizoUser>(b =>
        {
            // The prefix and schema apply to the users table as well.
            b.ToTable(options.TablePrefix + "Users", options.Schema);
        });
    }
}
