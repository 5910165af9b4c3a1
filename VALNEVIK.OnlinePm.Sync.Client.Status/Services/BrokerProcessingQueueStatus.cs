/*
 * Lists broker processing-queue states; UNDEFINED comes first, so it is the default value.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    public enum BrokerProcessingQueueStatus
    {
        UNDEFINED,
        Empty,
        Pending,
        Error
    }
}
