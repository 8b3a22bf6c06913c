namespace Jalrinix.DeviceManagement.DeviceMainteabces.Groups
{
    /// <summary>
    /// Whether a maintenance group is in use.
    /// </summary>
    public enum DeviceMainteabceGroupState
    {
        Enabled = 0,
        Disabled = 1
    }
}
