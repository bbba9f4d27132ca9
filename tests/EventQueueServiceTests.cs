/*
 * Checks the bulk members that IEventQueueService supplies by default on top of its single-item
 * members, using an in-memory list as the queue. Two events are added in bulk, read back through
 * the bulk reader, and acknowledged through the bulk acknowledger.
 */
using Briraria.Platform.Search.Indexer.Services.Components;
using Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events;

using Xunit;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class EventQueueServiceTests
{
    /// <summary>
    /// A host's queue with only the members that IEventQueueService leaves abstract.
    /// </summary>
    private class ListQueue : IEventQueueService
    {
        /// <summary>
        /// Items is the queue in order; Acknowledged records every delivery identity passed in.
        /// </summary>
        public readonly List<object> Items = new();
        public readonly List<object> Acknowledged = new();

        public Task AddToQueueAsync<T>(T item, CancellationToken cancellationToken = default)
        {
            Items.Add(item);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The overload without acknowledge is left unsupported, so the test passes only if the
        /// bulk defaults call the overload that takes the flag.
        /// </summary>
        public Task<T> GetFromQueueAsync<T>(CancellationToken cancellationToken = default) where T : BaseQueueEvent
            => throw new NotSupportedException();

        /// <summary>
        /// Returns null on an empty queue. Otherwise it removes the head and uses the event's Id as
        /// its delivery identity, so acknowledgements can be matched against ids.
        /// </summary>
        public Task<(T QueueEvent, object DeliveryIdentity)?> GetFromQueueAsync<T>(bool acknowledge, CancellationToken cancellationToken = default) where T : BaseQueueEvent
        {
            if (Items.Count == 0)
                return Task.FromResult<(T, object)?>(null);

            var item = (T)Items[0];
            Items.RemoveAt(0);
            return Task.FromResult<(T, object)?>((item, item.Id));
        }

        public Task AcknowledgeItemInQueueAsync<T>(object itemDeliveryIdentity, CancellationToken cancellationToken = default)
        {
            Acknowledged.Add(itemDeliveryIdentity);
            return Task.CompletedTask;
        }

        public Task<long> PurgeAsync<T>(CancellationToken cancellationToken = default) => Task.FromResult(0L);

        public Task<long> GetItemsCountAsync<T>(CancellationToken cancellationToken = default) => Task.FromResult((long)Items.Count);
    }

    [Fact]
    public async Task DefaultBulkMembersWorkThroughTheSingleOnes()
    {
        var list = new ListQueue();
        IEventQueueService queue = list;

        await queue.AddBulkToQueueAsync(new[] { new UpdateEvent { Id = 1 }, new UpdateEvent { Id = 2 } });
        Assert.Equal(2, list.Items.Count);

        // Although up to 10 are requested, each bulk call yields a single item here. Events come
        // back in the order they were added.
        var bulk = await queue.GetBulkFromQueueAsync<UpdateEvent>(false, 10);
        Assert.Equal(1, Assert.Single(bulk).Value.QueueEvent.Id);
        Assert.Equal(2, Assert.Single(await queue.GetBulkFromQueueAsync<UpdateEvent>(false, 10)).Value.DeliveryIdentity);
        // An empty queue gives null, not an empty list.
        Assert.Null(await queue.GetBulkFromQueueAsync<UpdateEvent>(false, 10));

        // One identity is passed straight to the single-item member.
        await queue.AcknowledgeBulkInQueueAsync<UpdateEvent>(new object[] { 1 });
        Assert.Equal(new object[] { 1 }, list.Acknowledged);
        // Two identities throw InvalidOperationException, so the default bulk acknowledgement
        // takes only one identity at a time.
        await Assert.ThrowsAsync<InvalidOperationException>(() => queue.AcknowledgeBulkInQueueAsync<UpdateEvent>(new object[] { 1, 2 }));
    }
}
