/*
 * Aggregate status: the daemon statuses, whether the indexing server is working, and the
 * per-entity statuses.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus
{
    public class IndexerStatusInformation
    {
        public IndexerDaemonStatus[] Daemons { get; set; }
        public bool IndexingServerIsWorking { get; set; }
        public IndexerEntityStatus[] Entities { get; set; }
    }
}
