/*
 * Checks that converters registered under names in a service collection are returned by name
 * through the default ISearchQueryConverterProvider. Two converters that only change case make it
 * visible which one came back.
 */
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;
using Briraria.Platform.Search.Indexer.Services.Components.SearchQueryConverters;
using Briraria.Platform.Search.Indexer.Services.Extensions;

using Microsoft.Extensions.DependencyInjection;

using Xunit;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class SearchQueryConverterTests
{
    private class UpperConverter : ISearchQueryConverter
    {
        public Task<string> ConvertAsync(string sourceQuery, IReadOnlyList<SourceMetadata.Property> properties, CancellationToken cancellationToken = default)
            => Task.FromResult(sourceQuery.ToUpperInvariant());
    }

    private class LowerConverter : ISearchQueryConverter
    {
        public Task<string> ConvertAsync(string sourceQuery, IReadOnlyList<SourceMetadata.Property> properties, CancellationToken cancellationToken = default)
            => Task.FromResult(sourceQuery.ToLowerInvariant());
    }

    [Fact]
    public async Task ProviderGivesTheConverterRegisteredUnderAName()
    {
        var services = new ServiceCollection();
        // Each name maps to one converter type. The two types produce different output, so
        // returning the wrong converter would change the case of the result.
        services.AddSearchQueryConverter("upper", typeof(UpperConverter));
        services.AddSearchQueryConverter("lower", typeof(LowerConverter));
        services.AddDefaultSearchQueryConverterProvider();
        var provider = services.BuildServiceProvider().GetRequiredService<ISearchQueryConverterProvider>();

        Assert.Equal("ABC", await provider.GetConverter("upper").ConvertAsync("aBc", Array.Empty<SourceMetadata.Property>()));
        Assert.Equal("abc", await provider.GetConverter("lower").ConvertAsync("aBc", Array.Empty<SourceMetadata.Property>()));
        // An unregistered name gives null rather than an exception, so callers must check the
        // result.
        Assert.Null(provider.GetConverter("unknown"));
    }
}
