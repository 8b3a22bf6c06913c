namespace Jalrinix.DeviceManagement.FaultReviewing
{
    /// <summary>
    /// The kind of measure a fault evaluation puts out.
    /// </summary>
    public enum MeasureOutPutType
    {
        None = 0,
        Temporary = 1,
        Permanent = 2
    }
}
