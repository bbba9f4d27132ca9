using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Briraria.Platform.Search.Indexer.Services.Components.Crawler;
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

using Microsoft.Extensions.DependencyInjection;

namespace Briraria.Platform.Search.Indexer.Services.Components
{
    /// <summary>
    /// Starts full or per-entity reindexing and exposes the current indexing state.
    /// </summary>
    public interface IReindexManager
    {
        /// <summary>
        /// Проиндексировать всё заново, сбросить состояние
        /// </summary>
        Task FullReindexAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Переиндексировать объекты определённых сущностей
        /// </summary>
        /// <param name="entities">Сущности для переиндексации</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task ReindexAsync(SourceMetadata.Entity[] entities, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить очередь на переиндексацию
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task<IEnumerable<string>> GetEntitiesInReindexQueue(CancellationToken cancellationToken);

        /// <summary>
        /// Current indexing state of the manager.
        /// </summary>
        IndexingState State {get;}
    }
}
