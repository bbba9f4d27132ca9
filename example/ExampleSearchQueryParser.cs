/*
 * Configures BaseSearchQueryParser for one engine syntax. Each query operation is bound to the
 * words or symbols a user may type and to the symbol written into the engine query. Two lookup
 * tables keyed by typed text are derived from those bindings: one matches exact text and one
 * ignores case.
 */
using System.Collections.Immutable;

using Briraria.Platform.Search.Indexer.Services.Components.SearchQueryParser;

namespace Briraria.Platform.Search.Indexer.Services.Example;

/// <summary>
/// A search engine's parser: words and symbols of the user's query mapped to the engine's symbols.
/// The maps are static, since the base constructor reads them before this class is built.
/// </summary>
public class ExampleSearchQueryParser : BaseSearchQueryParser
{
    /// <summary>
    /// Keyed by operation, so each operation has one binding, and ToImmutableDictionary throws on a
    /// duplicate operation. Word forms carry false and symbol forms carry true. For example, And is
    /// recognised as "AND" or "&amp;" and is written as "&amp;".
    /// </summary>
    private static readonly IImmutableDictionary<QueryOperation, QueryOperationBinding> Bindings = new[]
    {
        new QueryOperationBinding(QueryOperation.And, new[] { ("AND", false), ("&", true) }, "&"),
        new QueryOperationBinding(QueryOperation.Or, new[] { ("OR", false), ("|", true) }, "|"),
        new QueryOperationBinding(QueryOperation.Not, new[] { ("NOT", false), ("!", true) }, "!"),
        new QueryOperationBinding(QueryOperation.FindAny, '*', "*"),
        new QueryOperationBinding(QueryOperation.OpenBracket, '(', "("),
        new QueryOperationBinding(QueryOperation.CloseBracket, ')', ")"),
        new QueryOperationBinding(QueryOperation.Phrase, '"', "\""),
    }.ToImmutableDictionary(binding => binding.Operation);

    /// <summary>
    /// Flattens every typed form into pairs of text, binding and flag. For example, And gives
    /// ("AND", (And, false)) and ("&amp;", (And, true)). It reads Bindings, so it must stay
    /// declared after it, because static initializers run in textual order.
    /// </summary>
    private static readonly (string value, (QueryOperationBinding, bool))[] BindingsByValue = Bindings.Values
        .SelectMany(binding => binding.From.Select(from => (from.Value, (binding, from.IsSymbol))))
        .ToArray();

    protected override IImmutableDictionary<QueryOperation, QueryOperationBinding> OperationBindings => Bindings;

    /// <summary>
    /// Matches exact text only. ToImmutableDictionary throws if two bindings share the same typed
    /// text.
    /// </summary>
    protected override IImmutableDictionary<string, (QueryOperationBinding operationBinding, bool isSymbol)> OperationBindingsByName { get; } =
        BindingsByValue.ToImmutableDictionary(b => b.value, b => b.Item2);

    /// <summary>
    /// The same pairs under OrdinalIgnoreCase, so "or" finds the Or binding. This table also throws
    /// if two forms differ only in case.
    /// </summary>
    protected override IImmutableDictionary<string, (QueryOperationBinding operationBinding, bool isSymbol)> OperationBindingsByNameIgnoreCase { get; } =
        BindingsByValue.ToImmutableDictionary(b => b.value, b => b.Item2, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Characters escaped with a backslash in the output, as in the test where a-b becomes a\-b.
    /// </summary>
    protected override IImmutableList<char> EscapedCharacters { get; } = ImmutableList.Create('-', ':');

    protected override char SpaceSymbol => ' ';

    protected override char AnySymbol => '*';

    /// <summary>
    /// Tab splits words as well as space.
    /// </summary>
    protected override char[] SpaceDelimiters { get; } = { ' ', '\t' };
}
