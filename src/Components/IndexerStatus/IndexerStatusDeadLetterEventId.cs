/*
 * Identifies a dead-letter event by its id and context field name. System.Text.Json serializes it
 * through DeadLetterEventIdConverter.
 */
using System.Text.Json.Serialization;

using Briraria.Platform.Search.Indexer.Services.Components.Converters;
using Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events;

namespace Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus
{
	[JsonConverter(typeof(DeadLetterEventIdConverter))]
	public class IndexerStatusDeadLetterEventId
	{
		public object Id { get; set; }
		public string ContextFieldName { get; set; }
	}
}
