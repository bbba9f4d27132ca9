/*
 * A queue event that copies another event's id, context field name and type id together with an
 * error text. It keeps no counters or times.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events
{
    public class FinalDeadLetter : BaseQueueEvent
    {
        public string Error { get; set; }

        public FinalDeadLetter(BaseQueueEvent baseQueueEvent, string error)
        {
            Id = baseQueueEvent.Id;
            ContextFieldName = baseQueueEvent.ContextFieldName;
            TypeId = baseQueueEvent.TypeId;
            Error = error;
        }
    }
}
