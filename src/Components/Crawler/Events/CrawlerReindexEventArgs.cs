/*
 * A plain data bag naming an entity type, an entity, an object type and an object id.
 */
using System;

namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events
{
	public class CrawlerReindexEventArgs
	{
		public Guid EntityTypeId { get; set; }

		public string EntityName { get; set; }

		public string ObjectTypeName { get; set; }

		public object ObjectId { get; set; }
	}
}
