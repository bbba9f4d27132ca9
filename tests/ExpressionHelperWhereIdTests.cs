/*
 * Tests two ExpressionHelper members. GetWhereIdExpression turns id events into a filter over rows
 * by their primary-key properties and returns each key as a string. ConvertBinaryAnyToUnary
 * rewrites the finished query. Keys arrive as single values, arrays, JSON text, JObject,
 * ExpandoObject or JsonElement, and compound keys join their parts with a semicolon.
 */
using System.Dynamic;
using System.Linq.Expressions;

using Briraria.Platform.Search.Indexer.Services.Components.Metadata;
using Briraria.Platform.Search.Indexer.Services.Extensions;
using Briraria.Platform.Storage;

using Newtonsoft.Json.Linq;

using Xunit;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class ExpressionHelperWhereIdTests
{
    public class Src
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Pair
    {
        public int A { get; set; }
        public string B { get; set; }
    }

    private static readonly Src[] Rows = { new() { Id = 1 }, new() { Id = 2 }, new() { Id = 3 } };
    private static readonly Pair[] Pairs = { new() { A = 1, B = "x" }, new() { A = 1, B = "y" }, new() { A = 2, B = "y" } };

    /// <summary>
    /// Every named property becomes a primary key in the given order, which is the order in which
    /// key values are matched.
    /// </summary>
    private static SourceMetadata.Property[] Keys(params string[] names)
        => names.Select(name => new SourceMetadata.Property { Name = name, IsPrimaryKey = true }).ToArray();

    /// <summary>
    /// Builds the filter as a lambda on one parameter and runs it over the rows in memory after
    /// ConvertBinaryAnyToUnary. Returns the kept rows together with the string ids.
    /// </summary>
    private static (T[] rows, string[] ids) Select<T>(T[] rows, object[] idEvents, string[] keys, IDbContext context = null)
    {
        var parameter = ExpressionHelper.GetExpressionParameter(typeof(T));
        var (where, ids) = ExpressionHelper.GetWhereIdExpression(typeof(T), idEvents, Keys(keys), parameter, context);
        var filter = Expression.Lambda<Func<T, bool>>(where, parameter);

        return (rows.AsQueryable().Where(filter).ConvertBinaryAnyToUnary().ToArray(), ids);
    }

    [Fact]
    public void EachBuilderSelectsTheRowsOfTheKeys()
    {
        // Each filter is built once without a context and once with one, and both builds must keep
        // the same rows and ids.
        foreach (var context in new IDbContext[] { null, new InMemoryDbContext() })
        {
            var (rows, ids) = Select(Rows, new object[] { 1, 3 }, new[] { "Id" }, context);
            Assert.Equal(new[] { 1, 3 }, rows.Select(r => r.Id));
            Assert.Equal(new[] { "1", "3" }, ids);

            // A compound key given once as an array and once as JSON text. Each id is the values
            // joined by a semicolon, so 1 and "x" give "1;x".
            var (pairs, pairIds) = Select(Pairs, new object[] { new object[] { 1, "x" }, "{\"A\":2,\"B\":\"y\"}" }, new[] { "A", "B" }, context);
            Assert.Equal(new[] { Pairs[0], Pairs[2] }, pairs);
            Assert.Equal(new[] { "1;x", "2;y" }, pairIds);
        }
    }

    [Fact]
    public void IdShapesAreReadAsKeys()
    {
        dynamic expando = new ExpandoObject();
        expando.Id = 3;
        var cases = new (object[] idEvents, int[] expected)[]
        {
            (new object[] { "2", "{\"Id\":3}" }, new[] { 2, 3 }),
            (new object[] { new object[] { 1 } }, new[] { 1 }),
            (new object[] { JObject.Parse("{\"Id\":2}"), expando }, new[] { 2, 3 }),
            (new object[] { System.Text.Json.JsonDocument.Parse("{\"Id\":1}").RootElement }, new[] { 1 }),
        };

        foreach (var (idEvents, expected) in cases)
        {
            Assert.Equal(expected, Select(Rows, idEvents, new[] { "Id" }).rows.Select(r => r.Id));
        }

        // A single value for a two-part key throws ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => Select(Pairs, new object[] { new object[] { 1 } }, new[] { "A", "B" }));
    }

    [Fact]
    public void OnlyAnyEqualToTrueIsUnwrapped()
    {
        var keys = new[] { 1, 3 };

        // Any(...) == true is rewritten to the Any call alone, so no True constant is left in the
        // expression, and rows 1 and 3 still come back.
        var unwrapped = Rows.AsQueryable().Where(r => keys.Any(k => k == r.Id) == true).ConvertBinaryAnyToUnary();
        Assert.DoesNotContain("True", unwrapped.Expression.ToString());
        Assert.Equal(new[] { 1, 3 }, unwrapped.Select(r => r.Id));

        // A comparison with != true is left as it is and still filters correctly, keeping only row
        // 2.
        Assert.Equal(new[] { 2 }, Rows.AsQueryable().Where(r => keys.Any(k => k == r.Id) != true).ConvertBinaryAnyToUnary().Select(r => r.Id));
    }
}
