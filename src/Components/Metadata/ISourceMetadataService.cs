using System.Threading;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components.Metadata
{
    /// <summary>
    /// Updates source metadata and returns it.
    /// </summary>
    public interface ISourceMetadataService
    {
        /// <summary>
        /// Обновить метадату
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        Task<MetadataUpdateResult> UpdateMetadataAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить описание метадаты
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Метадата</returns>
        Task<SourceMetadata> GetMetadataAsync(CancellationToken cancellationToken = default);
    }
}
