/*
 * Review states shared by maintenance standards and work order results.
 */
namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// 审核状态
    /// </summary>
    public enum AuditState
    {
        Untreated = 0,
        Approved = 1,
        Rejected = 2
    }
}
