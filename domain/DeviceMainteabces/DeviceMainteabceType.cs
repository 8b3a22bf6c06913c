namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// The kind of maintenance a standard describes.
    /// </summary>
    public enum DeviceMainteabceType
    {
        Routine = 0,
        Periodic = 1,
        Overhaul = 2
    }
}
