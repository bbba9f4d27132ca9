/*
 * Syntax error raised while parsing a full-text search query; its message carries the query and
 * the failing position.
 */
using Briraria.Platform.Storage.Exceptions;

namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryParser;

/// <summary>
/// Ошибка разбора запроса в поисковой системе
/// </summary>
public class SearchQueryParserException : BusinessLogicException
{
    /// <summary>
    /// queryIndex is written into the message unchanged.
    /// </summary>
    public SearchQueryParserException(string query, int queryIndex, string message)
        : base($"Ошибка синтаксиса полнотекстового поиска \"{query}\" в позиции {queryIndex}. {message}")
    {
    }
}
