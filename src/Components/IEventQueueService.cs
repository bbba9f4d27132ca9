using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events;
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

namespace Briraria.Platform.Search.Indexer.Services.Components;

/// <summary>
/// Сервис для работы с очередью изменений, который будет получать с помощью <see cref="IDataConnectorService"/> сервиса
/// полные данные изменения на основе события
/// </summary>
public interface IEventQueueService
{
    /// <summary>
    /// Добавляет объект в очередь
    /// </summary>
    /// <typeparam name="T">тип объекта Конкретного <see cref="Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events.BaseQueueEvent"/>, который будет передан в очередь</typeparam>
    /// <param name="item">передаваемый объект, которое будет добавлен в очередь</param>
    /// <param name="cancellationToken">служебный токен</param>
    /// <returns></returns>
    Task AddToQueueAsync<T>(T item, CancellationToken cancellationToken = default);

    /// <summary>
    /// Default adds items one by one in order; on a failure the earlier items stay queued.
    /// </summary>
    async Task AddBulkToQueueAsync<T>(IEnumerable<T> items, CancellationToken cancellationToken = default)
    {
        foreach (var item in items)
        {
            await AddToQueueAsync(item, cancellationToken);
        }
    }

    /// <summary>
    /// Default ignores bulkSize and returns at most one event, or null (not an empty collection)
    /// when the queue is empty.
    /// </summary>
    async Task<IReadOnlyCollection<(T QueueEvent, object DeliveryIdentity)?>> GetBulkFromQueueAsync<T>(
        bool acknowledge,
        long bulkSize,
        CancellationToken cancellationToken = default
    )
        where T : BaseQueueEvent
    {
        var result = await GetFromQueueAsync<T>(acknowledge, cancellationToken);
        return !result.HasValue ? null : new[] { result };
    }

    /// <summary>
    /// Default acknowledges only one delivery; more than one throws. An empty collection passes
    /// null to AcknowledgeItemInQueueAsync.
    /// </summary>
    async Task AcknowledgeBulkInQueueAsync<T>(IReadOnlyCollection<object> itemDeliveryIdentities, CancellationToken cancellationToken = default)
    {
        if (itemDeliveryIdentities.Count > 1)
        {
            throw new System.InvalidOperationException("Дефолтная реализация AcknowledgeBulkInQueueAsync поддерживает не более одного объекта. Для корректной работы с несколькими объектами необходимы отдельно реализовать в сервисе IEventQueueService методы GetBulkFromQueueAsync и AcknowledgeBulkInQueueAsync");
        }
        await AcknowledgeItemInQueueAsync<T>(itemDeliveryIdentities.FirstOrDefault(), cancellationToken);
    }

    /// <summary>
    /// Забирает объект из очереди или ничего, если очередь пуста
    /// </summary>
    /// <typeparam name="T">тип объекта Конкретного <see cref="BaseQueueEvent"/>, который будет предан из очереди</typeparam>
    /// <param name="cancellationToken">служебный токен</param>
    /// <returns></returns>
    Task<T> GetFromQueueAsync<T>(CancellationToken cancellationToken = default)
        where T : BaseQueueEvent;

    /// <summary>
    /// Забирает объект из очереди или ничего, если очередь пуста
    /// </summary>
    /// <typeparam name="T">тип объекта Конкретного <see cref="BaseQueueEvent"/>, который будет предан из очереди</typeparam>
    /// <param name="acknowledge">Подтверди обработку события (для соблюдения порядка событий этот метод рекомендуется запускать в последнюю очередь - после завершения всех других операций)</param>
    /// <param name="cancellationToken">служебный токен</param>
    /// <returns></returns>
    Task<(T QueueEvent, object DeliveryIdentity)?> GetFromQueueAsync<T>(bool acknowledge, CancellationToken cancellationToken = default)
        where T : BaseQueueEvent;

    /// <summary>
    /// Default reports no dead letters; only implementations that keep them override this.
    /// </summary>
    Task<IReadOnlyList<DeadLetterEvent>> GetAllDeadLetterEvents(CancellationToken cancellationToken = default)
    {
        return Task.FromResult<IReadOnlyList<DeadLetterEvent>>(new List<DeadLetterEvent>());
    }

    /// <summary>
    /// Подтверждает факт успешной обработки объекта (для соблюдения порядка событий этот метод рекомендуется запускать в последнюю очередь - после завершения всех других операций)
    /// </summary>
    /// <param name="itemDeliveryIdentity">любой объект, полученный в результате выполнения <see cref="GetFromQueueAsync{T}(CancellationToken)"/></param>
    /// <param name="cancellationToken">служебный токен</param>
    /// <typeparam name="T">тип объекта Конкретного <see cref="Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events.BaseQueueEvent"/>, который будет подтверждён в очереди</typeparam>
    Task AcknowledgeItemInQueueAsync<T>(object itemDeliveryIdentity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Пытается удалить элементы из очереди
    /// </summary>
    /// <param name="cancellationToken">служебный токен</param>
    /// <typeparam name="T">тип объекта, для которого производится удаление</typeparam>
    /// <returns>в случае успеха возвращает количество удаленных элементов</returns>
    Task<long> PurgeAsync<T>(CancellationToken cancellationToken = default);

    /// <summary>
    /// Count of queued items for event type T.
    /// </summary>
    Task<long> GetItemsCountAsync<T>(CancellationToken cancellationToken = default);
    /// <summary>
    /// Per-entity bulk read; the default ignores entity and bulkSize and behaves like the
    /// single-event read, returning null when empty.
    /// </summary>
    public async Task<IReadOnlyCollection<(TQueueEvent QueueEvent, object DeliveryIdentity)?>> GetBulkFromQueueAsync<TQueueEvent>(
        SourceMetadata.Entity entity,
        bool acknowledge,
        long bulkSize,
        CancellationToken cancellationToken = default
    ) where TQueueEvent : BaseQueueEvent
    {
        var result = await GetFromQueueAsync<TQueueEvent>(acknowledge, cancellationToken);
        return !result.HasValue ? null : new[] { result };
    }
}
