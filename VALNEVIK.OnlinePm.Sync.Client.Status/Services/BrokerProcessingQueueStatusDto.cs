namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    /// <summary>
    /// The Sync API's answer for a tenant's broker processing queue.
    /// </summary>
    public class BrokerProcessingQueueStatusDto
    {
        public BrokerProcessingQueueStatus Status { get; set; }
    }
}
