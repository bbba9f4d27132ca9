namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryConverters
{
    /// <summary>
    /// Chooses a query converter by name.
    /// </summary>
    public interface ISearchQueryConverterProvider
    {
        /// <summary>
        /// Получить конвертер по наименованию версии индексатора
        /// </summary>
        /// <param name="converterName">Наименование конвертера</param>
        ISearchQueryConverter GetConverter(string converterName);
    }
}
