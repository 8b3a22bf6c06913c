namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// The progress of a maintenance work order.
    /// </summary>
    public enum WorkOrderState
    {
        Pending = 0,
        Processing = 1,
        Auditing = 2,
        Completed = 3
    }
}
