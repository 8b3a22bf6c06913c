namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// The state a device is in.
    /// </summary>
    public enum DeviceStatus
    {
        Normal = 0,
        Repairing = 1,
        Scrapped = 2
    }
}
