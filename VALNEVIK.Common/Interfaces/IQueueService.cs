/*
 * Queues an item for a Guid, which is later passed back to dequeue the result.
 */
using System;

namespace VALNEVIK.Common.Interfaces
{
    public interface IQueueService<TQueueInfo, TReturn>
    {
        Guid Queue(TQueueInfo info);
        TReturn Dequeue(Guid correlationId);
    }
}
