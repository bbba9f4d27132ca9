using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components
{
    /// <summary>
    /// Sends changed objects to the indexing queue.
    /// </summary>
    public interface IPushObjectToIndexService
    {
        /// <summary>
        /// Поддерживает ли сервис индексации объекты определённого типа.
        /// </summary>
        /// <param name="entityType">Тип объекта</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task<bool> IsSupportedTypeAsync(Type entityType, CancellationToken cancellationToken = default);

        /// <summary>
        /// Добавляет объекты в очередь на добавление в индекс. Если какие-то объекты не получилось отправить, то
        /// отправляет все полученные объекты в очередь на полную синхронизацию.
        /// </summary>
        /// <param name="entityType">Тип объекта</param>
        /// <param name="ids">Ключи изменённых объектов для добавления в индекс.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Были ли объекты добавлены в очередь на добавление в индекс.</returns>
        Task<bool> TryPushAsync(
            Type entityType,
            IEnumerable<object> ids,
            CancellationToken cancellationToken = default);
    }
}
