namespace Jalrinix.DeviceManagement.DeviceMainteabces.Packages
{
    /// <summary>
    /// The progress of a maintenance package.
    /// </summary>
    public enum DeviceMainteabcePackageState
    {
        NotStarted = 0,
        InProgress = 1,
        Completed = 2
    }
}
