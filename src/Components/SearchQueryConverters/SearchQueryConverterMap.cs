/*
 * Maps converter names to converter types; AddConverter fills the map and the provider reads it
 * through TryGetConverterType.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryConverters
{
    using System;
    using System.Collections.Generic;
    internal class SearchQueryConverterMap
    {
        private readonly Dictionary<string, Type> _dictionaryOfConverters;

        public SearchQueryConverterMap()
        {
            _dictionaryOfConverters = new Dictionary<string, Type>();
        }

        public void AddConverter(string name, Type type)
        {
            // Uses indexer assignment, so registering an existing name replaces its type instead
            // of throwing. Names are compared with the default case-sensitive string comparer.
            _dictionaryOfConverters[name] = type;
        }

        public bool TryGetConverterType(string name, out Type converterType)
        {
            return _dictionaryOfConverters.TryGetValue(name, out converterType);
        }
    }
}
