/*
 * Defines the Entity Framework Core context for the device-management database, with one DbSet per
 * entity type: suppliers, risk ranks and assessments, device reviews and checks, maintenance plans
 * and work orders, fault reviews and evaluations, and product templates and trees. Repositories
 * query and save these entities through it. ABP creates it from DbContextOptions supplied by
 * dependency injection and picks its connection string by the attribute's name. OnModelCreating
 * builds its model: ABP's base setup runs first, then the work-list, device-management,
 * extend-property, attachment and tag configurations each add their mappings to the same
 * ModelBuilder, so all those tables share this one context.
 */
using Abp.TagManagement.EntityFrameworkCore;
using Jalrinix.AttachmentManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.DeviceAccessories;
using Jalrinix.DeviceManagement.DeviceCheck;
using Jalrinix.DeviceManagement.DeviceMainteabces;
using Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans;
using Jalrinix.DeviceManagement.DeviceReviews;
using Jalrinix.DeviceManagement.FaultReviewing;
using Jalrinix.DeviceManagement.ProcessInstances;
using Jalrinix.DeviceManagement.Products;
using Jalrinix.DeviceManagement.ProductTemplates;
using Jalrinix.DeviceManagement.Professions;
using Jalrinix.DeviceManagement.RiskAssessments;
using Jalrinix.DeviceManagement.RiskRanks;
using Jalrinix.DeviceManagement.Suppliers;
using Jalrinix.ExtendPropertyManagement.EntityFrameworkCore;
using Jalrinix.WorkList.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.EntityFrameworkCore;

/// <summary>
/// ABP looks up a connection string with this name and falls back to the default connection string
/// when none is configured under it.
/// </summary>
[ConnectionStringName("DeviceManagement")]
public class DeviceManagementDbContext :
    AbpDbContext<DeviceManagementDbContext>,
    IDeviceManagementDbContext
{
    /// <summary>
    /// Like every DbSet here, this property exposes the entity type for LINQ queries and change
    /// tracking, and EF Core includes the type in the model because the property exists.
    /// </summary>
    public DbSet<Supplier> Suppliers { get; set; }
    public DbSet<RiskRank> RiskRanks { get; set; }

    /// <summary>
    /// 风险评估.
    /// </summary>
    public DbSet<RiskAssessment> RiskAssessments { get; set; }

    /// <summary>
    /// 风险评估完成结果.
    /// </summary>
    public DbSet<RiskAssessmentResult> RiskAssessmentResults { get; set; }

    /// <summary>
    /// 风险评估计算结果.
    /// </summary>
    public DbSet<RiskAssessmentCalcResult> RiskAssessmentCalcResults { get; set; }

    /// <summary>
    /// 风险纬度得分范围.
    /// </summary>
    public DbSet<RiskLatitudeScope> RiskLatitudeScopes { get; set; }

    /// <summary>
    /// 风险纬度.
    /// </summary>
    public DbSet<RiskLatitude> RiskLatitudes { get; set; }

    /// <summary>
    /// 风险纬度得分范围评分.
    /// </summary>
    public DbSet<RiskLatitudeScopeGrading> RiskLatitudeScopeGradings { get; set; }

    public DbSet<Profession> Professions { get; set; }

    /// <summary>
    /// 设备检修.
    /// </summary>
    public DbSet<DeviceReview> DeviceReviews { get; set; }

    /// <summary>
    /// 设备检修完成情况.
    /// </summary>
    public DbSet<DeviceReviewResult> DeviceReviewResults { get; set; }

    /// <summary>
    /// 设备检修校验范围.
    /// </summary>
    public DbSet<DeviceReviewScope> DeviceReviewScopes { get; set; }

    /// <summary>
    /// 设备检修任务用户配置.
    /// </summary>
    public DbSet<DeviceReviewUser> DeviceReviewUsers { get; set; }

    /// <summary>
    /// 设备维修.
    /// </summary>
    public DbSet<DeviceMainteabce> DeviceMainteabces { get; set; }

    /// <summary>
    /// 设备维修设备明细.
    /// </summary>
    public DbSet<DeviceMainteabceDetail> DeviceMainteabceDetails { get; set; }

    /// <summary>
    /// 设备维护计划.
    /// </summary>
    public DbSet<DeviceMainteabcePlan> DeviceMainteabcePlans { get; set; }

    /// <summary>
    /// 设备维护计划设备明细.
    /// </summary>
    public DbSet<DeviceMainteabcePlanDevice> DeviceMainteabcePlanDevices { get; set; }

    /// <summary>
    /// 检修计划相关的配件物资.
    /// </summary>
    public DbSet<DeviceAccessory> DeviceAccessories { get; set; }

    /// <summary>
    /// 流程实例关联.
    /// </summary>
    public DbSet<ProcessInstanceRelation> ProcessInstanceRelations { get; set; }

    /// <summary>
    /// 维修工单.
    /// </summary>
    public DbSet<DeviceMainteabceWorkOrder> DeviceMainteabceWorkOrders { get; set; }

    /// <summary>
    /// 维修工单完成结果.
    /// </summary>
    public DbSet<DeviceMainteabceWorkOrderResult> DeviceMainteabceWorkOrderResults { get; set; }

    /// <summary>
    /// 设备检修计划.
    /// </summary>
    public DbSet<DeviceCheckPlan> DeviceCheckPlans { get; set; }

    /// <summary>
    /// 设备检修明细.
    /// </summary>
    public DbSet<DeviceCheckDetail> DeviceCheckDetails { get; set; }

    /// <summary>
    /// 设备检修完成结果.
    /// </summary>
    public DbSet<DeviceCheckResult> DeviceCheckResults { get; set; }

    /// <summary>
    /// 设备检修完成审核日志.
    /// </summary>
    public DbSet<DeviceReviewAuditLogging> DeviceReviewAuditLoggings { get; set; }

    /// <summary>
    /// 故障检修任务.
    /// </summary>
    public DbSet<DeviceFaultReview> DeviceFaultReviews { get; set; }

    /// <summary>
    /// 故障评估.
    /// </summary>
    public DbSet<FaultEvaluation> FaultEvaluations { get; set; }

    /// <summary>
    /// 故障评估执行步骤.
    /// </summary>
    public DbSet<FaultEvaluationExecution> FaultEvaluationExecutions { get; set; }

    /// <summary>
    /// 产品模板.
    /// </summary>
    public DbSet<ProductTemplate> ProductTemplates { get; set; }

    /// <summary>
    /// 产品树.
    /// </summary>
    public DbSet<ProductTree> ProductTrees { get; set; }

    /// <summary>
    /// 产品树节点资产.
    /// </summary>
    public DbSet<ProductTreeAsset> ProductTreeAssets { get; set; }

    /// <summary>
    /// The options come from ABP's DbContext registration, which sets the database provider and
    /// connection; passing them to the base constructor binds this context to that database.
    /// </summary>
    public DeviceManagementDbContext(DbContextOptions<DeviceManagementDbContext> options)
        : base(options)
    {
    }

    /// <summary>
    /// EF Core runs this once per context type and caches the resulting model, so edits here change
    /// the schema only through new builds and migrations, not per instance.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder builder)
    {
        // ABP's base setup runs first so that its conventions are already in place for every
        // entity that the configuration calls below add.
        base.OnModelCreating(builder);

        // Each Configure call is an extension method on ModelBuilder that adds one module's entity
        // mappings to this same builder, so those tables share this context's connection and
        // migrations.
        builder.ConfigureWorkList();
        builder.ConfigureDeviceManagement();
        builder.ConfigureExtendPropertyManagement();
        builder.ConfigureAttachmentManagement();
        builder.ConfigureAbpTagManagement();
    }
}
