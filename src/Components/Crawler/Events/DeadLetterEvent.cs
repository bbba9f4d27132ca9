/*
 * A queue event that records a failure. It copies the id, context field name and type id from
 * another event, stores the error, and takes the receive count as given (1 by default, not
 * incremented here). It stamps the current UTC time as the last appearance.
 */
using System;

namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events
{
    public class DeadLetterEvent : BaseQueueEvent
    {
        public int ReceiveCount { get; init; }
        public DateTime LastAppearance { get; init; }
        public DateTime FirstAppearance { get; init; }
        public string Error { get; set; }

        public DeadLetterEvent()
        {
        }

        public DeadLetterEvent(BaseQueueEvent baseQueueEvent, string error, int counter = 1)
        {
            Id = baseQueueEvent.Id;
            ContextFieldName = baseQueueEvent.ContextFieldName;
            TypeId = baseQueueEvent.TypeId;
            ReceiveCount = counter;
            LastAppearance = DateTime.UtcNow;

            // When the source is already a DeadLetterEvent, its first appearance carries over, so
            // repeated failures keep the earliest time. Otherwise the first appearance is now.
            if (baseQueueEvent is DeadLetterEvent deadLetterEvent)
            {
                FirstAppearance = deadLetterEvent.FirstAppearance;
            }
            else
            {
                FirstAppearance = DateTime.UtcNow;
            }

            Error = error;
        }
    }
}
