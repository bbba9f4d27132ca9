/*
 * A contract for persisting crawler progress: the indexing state and, for each metadata entity,
 * the last indexed id as an untyped object. GetStateAsync returns both together.
 * SetLastIndexedEntityAsync stores one entity's id, and UpdateLastIndexedEntitiesAsync stores a
 * batch keyed by entity.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler
{
	public interface ICrawlerDataContext
	{
		Task SetStateAsync(IndexingState state, CancellationToken cancellationToken = default);
		Task SetLastIndexedEntityAsync(SourceMetadata.Entity entity, object id, CancellationToken cancellationToken = default);

		Task UpdateLastIndexedEntitiesAsync(Dictionary<SourceMetadata.Entity, object> indexedEntities, CancellationToken cancellationToken = default);

		Task<(IndexingState state, Dictionary<SourceMetadata.Entity, object> lastIds)> GetStateAsync(CancellationToken cancellationToken = default);
	}
}
