namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler
{
    /// <summary>
    /// Объект с ошибкой
    /// </summary>
    public class IndexerResponseItem
    {
        /// <summary>
        /// Уникальный идентификатор объекта
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Текст ошибки
        /// </summary>
        public string ResponseError { get; }

        /// <summary>
        /// Both values are stored as given, without checks.
        /// </summary>
        public IndexerResponseItem(string id, string responseError)
        {
            Id = id;
            ResponseError = responseError;
        }
    }
}
