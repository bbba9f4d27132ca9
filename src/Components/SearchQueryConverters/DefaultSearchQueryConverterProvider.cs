/*
 * Resolves a search query converter by name. The name is looked up in SearchQueryConverterMap, and
 * the type registered under it is then resolved from the dependency-injection container.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryConverters
{
    using Microsoft.Extensions.DependencyInjection;
    using System;

    internal class DefaultSearchQueryConverterProvider : ISearchQueryConverterProvider
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly SearchQueryConverterMap _searchQueryConverterMap;

        public DefaultSearchQueryConverterProvider(IServiceProvider serviceProvider,
            SearchQueryConverterMap searchQueryConverterMap)
        {
            _serviceProvider = serviceProvider;
            _searchQueryConverterMap = searchQueryConverterMap;
        }

        public ISearchQueryConverter GetConverter(string converterName)
        {
            // An unregistered name returns null. A name whose type is in the map but is not
            // registered in the container makes GetRequiredService throw.
            if (_searchQueryConverterMap.TryGetConverterType(converterName, out Type converterType))
            {
                return (ISearchQueryConverter)_serviceProvider.GetRequiredService(converterType);
            }
            return null;
        }
    }
}
