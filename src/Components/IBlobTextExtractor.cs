using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components
{
    /// <summary>
    /// Извлекает текст из переданного потока данных.
    /// </summary>
    public interface IBlobTextExtractor
    {
        /// <summary>
        /// Извлекает текст из переданного потока данных.
        /// </summary>
        /// <param name="stream">Поток данных</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        Task<string> ExtractAsync(Stream stream, CancellationToken cancellationToken);
    }
}
