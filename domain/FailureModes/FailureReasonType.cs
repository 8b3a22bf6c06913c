namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// The kind of cause behind a failure.
    /// </summary>
    public enum FailureReasonType
    {
        Equipment = 0,
        Human = 1,
        Environment = 2,
        Other = 3
    }
}
