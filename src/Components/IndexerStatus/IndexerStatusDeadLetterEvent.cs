/*
 * Builds a read-only status view of a DeadLetterEvent. The constructor copies the receive count,
 * times and error. It takes the object type's display name from the implementation type and
 * normalizes the event id into a dictionary of key names to values. From that dictionary it
 * derives both a single displayable ObjectId and an EventId that pairs the dictionary with the
 * context field name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events;
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

namespace Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus
{
    public class IndexerStatusDeadLetterEvent
    {
        public int ReceiveCount { get; init; }
        public DateTime LastAppearance { get; init; }
        public DateTime FirstAppearance { get; init; }
        public string Error { get; init; }
        public string ObjectType { get; init; }
        public object ObjectId { get; init; }
        public IndexerStatusDeadLetterEventId EventId { get; init; }

        public IndexerStatusDeadLetterEvent(DeadLetterEvent deadLetterEvent, Type entityImplementationType, SourceMetadata.Entity entity)
        {
            ReceiveCount = deadLetterEvent.ReceiveCount;
            LastAppearance = deadLetterEvent.LastAppearance;
            FirstAppearance = deadLetterEvent.FirstAppearance;
            Error = deadLetterEvent.Error;
            ObjectType = GetLocalizationEntityName(entityImplementationType);
            var eventIdDict = GetIdAsDictionary(deadLetterEvent.Id, entity);
            ObjectId = GetSimpleTypeId(eventIdDict);
            EventId = new IndexerStatusDeadLetterEventId
            {
                ContextFieldName = deadLetterEvent.ContextFieldName,
                Id = eventIdDict
            };
        }

        private string GetLocalizationEntityName(Type implementationType)
        {
            // Only attributes declared directly on the type count, because inherit is false. A
            // type without a DisplayAttribute gets an empty name.
            var displayAttribute = implementationType.GetCustomAttributes(typeof(DisplayAttribute), false).FirstOrDefault() as DisplayAttribute;
            if (displayAttribute == null)
            {
                return string.Empty;
            }
            return displayAttribute.GetName();
        }
        /// <summary>
        /// A single key yields its value unchanged. Several keys are joined with ";" in the
        /// dictionary's enumeration order, so values 5 and "A" give "5;A". An empty dictionary
        /// gives an empty string.
        /// </summary>
        private object GetSimpleTypeId(IDictionary<string, object> eventId)
        {
            return eventId.Keys.Count == 1 ? eventId.Values.First() : string.Join(";", eventId.Values);
        }
        private IDictionary<string, object> GetIdAsDictionary(object eventId, SourceMetadata.Entity entity)
        {
            // An id already given as a string-keyed dictionary is used as is.
            if (eventId is IDictionary<string, object> dict)
            {
                return dict;
            }
            var result = new Dictionary<string, object>();

            // Otherwise, each primary-key property of the entity is read from the public field of
            // the same name on the id object. If no such field exists, that key maps to null.
            foreach (var property in entity.Properties.Where(property => property.IsPrimaryKey))
            {
                result[property.Name] = eventId.GetType().GetField(property.Name)?.GetValue(eventId);
            }

            return result;
        }
    }
}
