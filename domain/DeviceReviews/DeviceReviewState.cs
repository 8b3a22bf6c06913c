namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// The progress of a device review.
    /// </summary>
    public enum DeviceReviewState
    {
        Pending = 0,
        Auditing = 1,
        Completed = 2
    }
}
