namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
    /// <summary>
    /// The maintenance progress of a device in a plan.
    /// </summary>
    public enum DeviceMainteabcePlanDeviceState
    {
        Pending = 0,
        Processing = 1,
        Completed = 2
    }
}
