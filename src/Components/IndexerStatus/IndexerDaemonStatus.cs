/*
 * A settable status snapshot of one daemon: its name, numeric instance identifier, state text,
 * current message and current error message.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus
{
    public class IndexerDaemonStatus
    {
        public string DaemonName { get; set; }
        public long DaemonInstanceIsn { get; set; }
        public string DaemonState { get; set; }
        public string CurrentDaemonMessage { get; set; }
        public string CurrentDaemonErrorMessage { get; set; }
    }
}
