using System.Collections.Generic;
using System.Linq;

namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler
{
    /// <summary>
    /// Ответ от сервиса индексации, в который переданы объекты из очереди на добавление из индекса
    /// </summary>
    public class IndexerResponse
    {
        /// <summary>
        /// Объекты с ошибками
        /// </summary>
        public IReadOnlyList<IndexerResponseItem> ItemsWithErrors { get; }

        /// <summary>
        /// The items are copied into a list here, so later changes to the source sequence do not
        /// affect the response; an empty sequence means no errors.
        /// </summary>
        public IndexerResponse(IEnumerable<IndexerResponseItem> responseItems)
        {
            ItemsWithErrors = responseItems.ToList();
        }
    }
}
