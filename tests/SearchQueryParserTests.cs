/*
 * Tests ExampleSearchQueryParser end to end. It covers how words, operators, phrases and brackets
 * are rewritten, case handling of operator words, the position reported for invalid queries, and
 * that a parser missing bindings cannot be built.
 */
using System.Collections.Immutable;

using Briraria.Platform.Search.Indexer.Services.Components.SearchQueryParser;
using Briraria.Platform.Search.Indexer.Services.Example;

using Xunit;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class SearchQueryParserTests
{
    private readonly ExampleSearchQueryParser _parser = new();

    /// <summary>
    /// A plain word becomes the word or its prefix form, so foo gives (foo | foo*), and adjacent
    /// words are joined with &amp;. By default, lower-case or is an ordinary word. Phrases pass
    /// through quoted, and - is escaped as \-.
    /// </summary>
    [Theory]
    [InlineData("foo bar", "(foo | foo*) & (bar | bar*)")]
    [InlineData("foo OR (bar baz)", "(foo | foo*) | ((bar | bar*) & (baz | baz*) ) ")]
    [InlineData("foo & !bar | baz", "(foo | foo*) & ! (bar | bar*) | (baz | baz*)")]
    [InlineData("foo AND NOT bar", "(foo | foo*) & ! (bar | bar*)")]
    [InlineData("foo or bar", "(foo | foo*) & (or | or*) & (bar | bar*)")]
    [InlineData("\"exact phrase\" foo", "\"exact phrase\" (foo | foo*)")]
    [InlineData("*foo*", "(*foo | *foo*)")]
    [InlineData("a-b", "(a\\-b | a\\-b*)")]
    public void ParsesWordsOperatorsPhrasesAndBrackets(string query, string expected)
        => Assert.Equal(expected, _parser.Parse(query));

    [Fact]
    public void OperatorsIgnoreCaseWhenAsked()
    {
        // With the flag false, or and not match their operators, and GetOperation agrees.
        // TryGetOperation with true finds no operation for or, so true means case-sensitive.
        Assert.Equal("(foo | foo*) | ! (bar | bar*)", _parser.Parse("foo or not bar", false));
        Assert.Equal(QueryOperation.Or, _parser.GetOperation("or", false));
        Assert.False(_parser.TryGetOperation("or", out _, true));
    }

    [Theory]
    [InlineData("a AND", 3)]
    [InlineData("a AND OR b", 6)]
    [InlineData("foo)", 3)]
    [InlineData("(foo", 1)]
    [InlineData("\"\"", 1)]
    [InlineData("\"abc", 4)]
    public void InvalidQueryThrowsAtItsPosition(string query, int position)
    {
        var error = Assert.Throws<SearchQueryParserException>(() => _parser.Parse(query));

        // Only the position and the period after it are checked, so the rest of the message
        // wording may change.
        Assert.Contains($"в позиции {position}.", error.Message);
    }

    /// <summary>
    /// Removes two bindings from the full set to show that the base constructor checks the bindings
    /// while the parser is being created.
    /// </summary>
    private class IncompleteParser : ExampleSearchQueryParser
    {
        protected override IImmutableDictionary<QueryOperation, QueryOperationBinding> OperationBindings
            => base.OperationBindings.Remove(QueryOperation.Phrase).Remove(QueryOperation.Not);
    }

    [Fact]
    public void ParserWithoutAllBindingsCannotBeCreated()
    {
        var error = Assert.Throws<BaseSearchQueryParser.SearchQueryParserInitException>(() => new IncompleteParser());

        // All missing operations are reported together, Not before Phrase, although Phrase was
        // removed first.
        Assert.Equal(new[] { QueryOperation.Not, QueryOperation.Phrase }, error.Operations);
    }
}
