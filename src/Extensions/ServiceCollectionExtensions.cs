/*
 * Registers named search query converters in one SearchQueryConverterMap singleton shared across
 * calls. Each converter type is also registered as its own singleton, and a default provider is
 * added unless one already exists.
 */
using System;
using System.Linq;
using Briraria.Platform.Search.Indexer.Services.Components.SearchQueryConverters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Briraria.Platform.Search.Indexer.Services.Extensions
{
    public static class ServiceCollectionExtensions
    {
        //adds the map of converters to -> specify converter for a known model type
        public static void AddSearchQueryConverter(this IServiceCollection serviceCollection, string name, Type searchQueryConverterType)
        {
            // Reuses the map instance that an earlier call registered, so converters from repeated
            // calls collect in one map. SingleOrDefault throws if the map type is registered more
            // than once.
            if (serviceCollection.SingleOrDefault(descriptor => descriptor.ServiceType == typeof(SearchQueryConverterMap))?.ImplementationInstance is not SearchQueryConverterMap converterMap)
            {
                converterMap = new SearchQueryConverterMap();
                serviceCollection.AddSingleton(converterMap);
            }

            converterMap.AddConverter(name, searchQueryConverterType);
            
            serviceCollection.AddSingleton(searchQueryConverterType);
        }

        public static void AddDefaultSearchQueryConverterProvider(this IServiceCollection serviceCollection)
        {
            // TryAdd keeps any ISearchQueryConverterProvider registered before this call.
            serviceCollection.TryAddSingleton<ISearchQueryConverterProvider, DefaultSearchQueryConverterProvider>();
        }
    }
}
