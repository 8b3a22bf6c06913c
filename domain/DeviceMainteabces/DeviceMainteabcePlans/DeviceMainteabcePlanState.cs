namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
    /// <summary>
    /// The stage of a maintenance plan; a value above Published means it has started.
    /// </summary>
    public enum DeviceMainteabcePlanState
    {
        Draft = 0,
        Published = 1,
        Executing = 2,
        Finished = 3
    }
}
