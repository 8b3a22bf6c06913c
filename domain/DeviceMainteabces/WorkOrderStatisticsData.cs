namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Work order counts by state, review and delay, over one filtered set of work orders.
    /// </summary>
    public class WorkOrderStatisticsData
    {
        public int TotalCount { get; set; }
        public int Completed { get; set; }
        public int Auditing { get; set; }
        public int Audited { get; set; }
        public int Pending { get; set; }
        public int Processing { get; set; }
        public int DeferredCompleted { get; set; }
        public int DeferredUnfinished { get; set; }
    }
}
