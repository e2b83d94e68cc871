/*
 * A live connection that adds client lists filtered by producer ID, either prevoted or voted only,
 * including a voted-only list across two producers.
 */
using System;

namespace QuataTro.Automation
{
    public interface IDistributedIOLiveConnection : ILiveConnection, IDisposable
    {
        ILiveClientList AddLiveListPrevoted(uint producerID, object clientHandle);

        ILiveClientList AddLiveListVotedOnly(uint producerID, object clientHandle);

        ILiveClientList AddLiveListVotedOnlyMultipleProducers(uint producerID1, uint producerID2, object clientHandle);
    }
}
