/*
 * Per-entity status: whether the index exists, whether reindexing is complete, an optional indexed
 * count, and an error count.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus
{
    public class IndexerEntityStatus
    {
        public string Name { get; set; }
        public bool IndexExist { get; set; }
        public bool EntityReindexComplete { get; set; }
        public long? IndexedCount { get; set; }
        public long ErrorCount { get; set; }
    }
}
