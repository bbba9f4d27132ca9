/*
 * Checks two uses of the sample metadata. One is the Select expression that copies source rows
 * into the indexed type. The other is the grouping of non-key fields by the indexes they name.
 */
using System.Linq.Expressions;

using Briraria.Platform.Search.Indexer.Services.Extensions;

using Xunit;

using static Briraria.Platform.Search.Indexer.Services.Tests.SampleMetadata;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class ProjectionTests
{
    [Fact]
    public void SourceRowsAreProjectedToTheIndexedType()
    {
        var metadata = Read();
        var parameter = ExpressionHelper.GetExpressionParameter(typeof(DocRow));
        var select = ExpressionHelper.GetDynamicTypeSelectExpression(metadata, metadata.Entities[0], typeof(Doc), typeof(DocRow), parameter);
        var rows = new[] { new DocRow { Id = 7, Title = "t", Note = "n", Mode = "m", Data = 5, Tags = new[] { new TagRow { Id = 1, Label = "x" }, new TagRow { Id = 2, Label = "y" } } } };

        // Id 7 widens from int to long, and Title lands in Caption. Data, File and Body stay at
        // their defaults even though Data is 5 in the row. Tags are projected element by element
        // into Tag.
        var doc = rows.AsQueryable().Select(Expression.Lambda<Func<DocRow, Doc>>(select, parameter)).Single();

        Assert.Equal((7L, "t", "n", "m", 0, null, null), (doc.Id, doc.Caption, doc.Note, doc.Mode, doc.Data, doc.File, doc.Body));
        Assert.Equal(new[] { (1, "x"), (2, "y") }, doc.Tags.Select(tag => (tag.Id, tag.Label)));
    }

    [Fact]
    public void NonKeyFieldsAreGroupedByIndex()
    {
        var metadata = Read();

        var groups = metadata.Entities[0].GetTypeFieldGroups(typeof(Doc), metadata);

        // Fields with no index fall into Default. Caption names "a b" and so appears in both
        // groups. Label from the nested Tag entity joins group b, while the key Id is left out.
        Assert.Equal(new[] { "Default", "a", "b" }, groups.Keys.OrderBy(k => k, StringComparer.Ordinal));
        Assert.Equal(new[] { "Caption", "Mode" }, groups["a"].Select(f => f.Name));
        Assert.Equal(new[] { "Caption", "Label" }, groups["b"].Select(f => f.Name));
        // Default follows the metadata order, and the Tags property itself is in no group.
        Assert.Equal(new[] { "Note", "File", "Data", "Body" }, groups["Default"].Select(f => f.Name));
    }
}
