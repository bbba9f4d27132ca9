using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryConverters
{
    /// <summary>
    /// Turns a user query into the format of the search engine.
    /// </summary>
    public interface ISearchQueryConverter
    {
        /// <summary>
        /// Конвертировать запрос в формат поисковой машины
        /// </summary>
        /// <param name="sourceQuery">Запрос</param>
        /// <param name="properties">Свойства запроса</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Запрос в формате поисковой машины</returns>
        Task<string> ConvertAsync(string sourceQuery, IReadOnlyList<SourceMetadata.Property> properties, CancellationToken cancellationToken = default);
    }
}
