/*
 * Settable counters: the sizes of the update and reindex queues, and the counts of added, deleted
 * and broken elements.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events
{
    public class CrawlerIndexIterationEventArgs
    {
        public long UpdateQueueSize { get; set; }

        public long ReindexQueueSize { get; set; }

        public long ElementsAddedToIndexCount { get; set; }

        public long ElementsDeletedFromIndexCount { get; set; }

        public long BrokenElementsCount { get; set; }
    }
}
