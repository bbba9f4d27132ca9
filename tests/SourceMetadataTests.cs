/*
 * Tests SourceMetadata as read from the sample XML. It checks how names, index lists, blob flags
 * and search modes are derived, and that an entity read twice compares equal and gives the same
 * index name. It also checks when MetadataUpdateResult reports a change.
 */
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;
using Briraria.Platform.Search.Indexer.Services.Extensions;

using Xunit;

using SearchMode = Briraria.Platform.Search.Indexer.Services.Components.Metadata.SourceMetadata.SearchMode;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class SourceMetadataTests
{
    [Fact]
    public void PropertiesReadFromXmlFollowTheNameAndSearchModeRules()
    {
        var properties = SampleMetadata.Read().Entities[0].Properties.ToDictionary(p => p.Name);

        Assert.Equal("Caption", properties["Title"].GetName);
        // A newName of one space falls back to the source name, so Note stays Note.
        Assert.Equal("Note", properties["Note"].GetName);
        Assert.Equal(new[] { "a", "b" }, properties["Title"].Indexes);
        Assert.Equal(SourceMetadata.PropertyType.Entity, properties["Tags"].Type);
        Assert.Equal("Tag", properties["Tags"].EntityParams.Name);

        // Without a SearchMode element, a property gets Classif, except the custom File and the
        // handle Body, which are blobs and get Text. The custom Data names a customType and is not
        // a blob.
        Assert.Equal(
            new[] { ("Title", false, SearchMode.Classif), ("Mode", false, SearchMode.Text), ("File", true, SearchMode.Text), ("Data", false, SearchMode.Classif), ("Body", true, SearchMode.Text) },
            new[] { "Title", "Mode", "File", "Data", "Body" }.Select(name => (name, properties[name].IsBlob, properties[name].SearchMode)));
    }

    [Fact]
    public void EntityReadAgainIsTheSameKeyAndIndex()
    {
        var first = SampleMetadata.Read().Entities[0];
        var again = SampleMetadata.Read().Entities[0];
        // The second read finds the value stored under the first, so equality and hash codes don't
        // depend on object identity.
        var lastIds = new Dictionary<SourceMetadata.Entity, object> { [first] = 42 };

        Assert.Equal(42, lastIds[again]);
        Assert.Empty(new[] { again }.Except(new[] { first }));

        // An index name is nameInSource, two underscores and 32 hex digits. Property order doesn't
        // change it, but dropping a property does.
        Assert.Matches("^docs__[0-9a-f]{32}$", first.GetIndexName());
        Assert.Equal(first.GetIndexName(), again.GetIndexName());
        again.Properties = again.Properties.Reverse().ToArray();
        Assert.Equal(first.GetIndexName(), again.GetIndexName());
        again.Properties = again.Properties[1..];
        Assert.NotEqual(first.GetIndexName(), again.GetIndexName());
    }

    [Fact]
    public void MetadataIsUpdatedWhenEntitiesAreAddedUpdatedOrRemoved()
    {
        var entity = new[] { SampleMetadata.Read().Entities[0] };
        var none = Array.Empty<SourceMetadata.Entity>();

        // A result with nothing set reports no change, and so does one with only unchanged
        // entities and an empty Added list. Any non-empty Added, Updated or Removed list counts as
        // a change.
        Assert.False(new MetadataUpdateResult().IsMetadataUpdated);
        Assert.False(new MetadataUpdateResult { Unchanged = entity, Added = none }.IsMetadataUpdated);
        Assert.True(new MetadataUpdateResult { Added = entity }.IsMetadataUpdated);
        Assert.True(new MetadataUpdateResult { Updated = entity }.IsMetadataUpdated);
        Assert.True(new MetadataUpdateResult { Removed = entity }.IsMetadataUpdated);
    }
}
