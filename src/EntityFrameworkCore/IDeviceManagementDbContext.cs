/*
 * Declares the tables that the device management EF Core context exposes, as an interface, so
 * repositories such as the check plan, detail and result repositories can be written against it
 * rather than a concrete context. It covers suppliers, fault reporting and evaluation, risk ranks
 * and assessments, professions, dynamic reviews, maintenance plans, executions and work orders,
 * accessories, process instance links and device checks.
 */
using Jalrinix.AttachmentManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.DeviceAccessories;
using Jalrinix.DeviceManagement.DeviceCheck;
using Jalrinix.DeviceManagement.DeviceMainteabces;
using Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans;
using Jalrinix.DeviceManagement.DeviceReviews;
using Jalrinix.DeviceManagement.FaultReviewing;
using Jalrinix.DeviceManagement.ProcessInstances;
using Jalrinix.DeviceManagement.Professions;
using Jalrinix.DeviceManagement.RiskAssessments;
using Jalrinix.DeviceManagement.RiskRanks;
using Jalrinix.DeviceManagement.Suppliers;
using Jalrinix.ExtendPropertyManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.EntityFrameworkCore;

/// <summary>
/// ABP picks the database connection for a context implementing this interface by the connection
/// string named DeviceManagement, so these tables can be pointed at a database separate from the
/// default one.
/// </summary>
[ConnectionStringName("DeviceManagement")]
public interface IDeviceManagementDbContext : IEfCoreDbContext
{
    DbSet<Supplier> Suppliers { get; set; }
    /// <summary>
    /// The three fault sets declare only a getter, so code holding the interface can read them but
    /// not replace them; the other sets also expose setters.
    /// </summary>
    DbSet<DeviceFaultReview> DeviceFaultReviews { get; } //服务台故障上报表
    DbSet<FaultEvaluation> FaultEvaluations { get; } //故障评级
    DbSet<FaultEvaluationExecution> FaultEvaluationExecutions { get; } //故障评级执行表
    DbSet<RiskRank> RiskRanks { get; set; }

    /// <summary>
    /// 设备安全等级评估模版
    /// </summary>
    DbSet<RiskAssessment> RiskAssessments { get; set; }

    /// <summary>
    /// 设备安全等级评估任务
    /// </summary>
    DbSet<RiskAssessmentResult> RiskAssessmentResults { get; set; }

    /// <summary>
    /// 设备安全等级评估任务
    /// </summary>
    DbSet<RiskAssessmentCalcResult> RiskAssessmentCalcResults { get; set; }

    /// <summary>
    /// 风险因素
    /// </summary>
    DbSet<RiskLatitudeScope> RiskLatitudeScopes { get; set; }

    /// <summary>
    /// 风险因素
    /// </summary>
    DbSet<RiskLatitude> RiskLatitudes { get; set; }

    /// <summary>
    /// 风险因素详情
    /// </summary>
    DbSet<RiskLatitudeScopeGrading> RiskLatitudeScopeGradings { get; set; }

    DbSet<Profession> Professions { get; set; } //专业领域

    DbSet<DeviceReview> DeviceReviews { get; set; }//动态复核

    DbSet<DeviceReviewResult> DeviceReviewResults { get; set; }//动态复核项详情

    DbSet<DeviceReviewScope> DeviceReviewScopes { get; set; }// 动态复核因素

    DbSet<DeviceReviewUser> DeviceReviewUsers { get; set; }//动态复核参与人

    DbSet<DeviceReviewAuditLogging> DeviceReviewAuditLoggings {  get; set; } //动态复核审批日志


    DbSet<DeviceMainteabce> DeviceMainteabces { get; set; } //设备保养执行

    DbSet<DeviceMainteabceDetail> DeviceMainteabceDetails { get; set; } //设备保养执行记录详情

    DbSet<DeviceMainteabcePlan> DeviceMainteabcePlans { get; set; }//设备保养计划

    DbSet<DeviceMainteabcePlanDevice> DeviceMainteabcePlanDevices { get; set; }//保养设备计划设备信息

    /// <summary>
    /// Accessories are keyed by an entity type name and an entity id, which lets this one table
    /// serve several kinds of business records.
    /// </summary>
    DbSet<DeviceAccessory> DeviceAccessories { get; set; }//设备附件

    DbSet<ProcessInstanceRelation> ProcessInstanceRelations { get; set; }//ProcessInstance与业务表关系


    DbSet<DeviceMainteabceWorkOrder> DeviceMainteabceWorkOrders { get; set; }//设备保养工单

    DbSet<DeviceMainteabceWorkOrderResult> DeviceMainteabceWorkOrderResults { get; set; }//设备保养工单执行记录

    //设备点检计划
    DbSet<DeviceCheckPlan> DeviceCheckPlans { get; set; }
    //设备点检计划明细
    DbSet<DeviceCheckDetail> DeviceCheckDetails { get; set; }
    //设备点项比较结果
    DbSet<DeviceCheckResult> DeviceCheckResults { get; set; }
}
