using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus
{
    /// <summary>
    /// Reports status and manages failed records and reindexing.
    /// </summary>
    public interface IIndexerManagerService
    {
        /// <summary>
        /// Получить статус индексатора
        /// </summary>
        Task<IndexerStatusInformation> GetIndexerStatusAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить статус определённой сущности
        /// </summary>
        /// <param name="entity">Наименование сущности</param>
        Task<IndexerEntityStatus> GetIndexerEntityStatusAsync(string entity, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить события из очереди объектов с ошибкой
        /// </summary>
        Task<IReadOnlyList<IndexerStatusDeadLetterEvent>> GetAllDeadLetterEventsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Удалить события объектов с ошибками из очереди
        /// </summary>
        /// <param name="indexerStatusDeadLetterEventIds">Идентификаторы объектов с ошибкой для удаления из очереди</param>
        /// <returns>true - был хотя бы один обработанный объект</returns>
        Task<bool> RemoveDeadLetterEventsAsync(IndexerStatusDeadLetterEventId[] indexerStatusDeadLetterEventIds, CancellationToken cancellationToken = default);

        /// <summary>
        /// Переиндексировать сущности
        /// </summary>
        /// <param name="entityNames">Наименования сущностей для переиндексации</param>
        Task ReindexEntitiesAsync(string[] entityNames, CancellationToken cancellationToken = default);

        /// <summary>
        /// Пересоздать индексы
        /// </summary>
        /// <param name="entityNames">Наименования сущностей-индексов</param>
        Task RecreateIndexEntitiesAsync(string[] entityNames, CancellationToken cancellationToken = default);
    }
}
