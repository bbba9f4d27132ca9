/*
 * Translates a user's full-text search query into the platform's query syntax, and each derived
 * parser supplies the operation maps and special characters. Parse walks the query left to right,
 * taking one token at a time from ReadWord. It classifies each token through the by-name maps and
 * checks it against the group of the previous token with IsSupportNextOperation. A plain word is
 * wrapped in brackets as "word Or word+FindAny", and adjacent words get an implicit And. Quoted
 * phrases are copied raw, and an opening bracket recurses into Parse until the matching closing
 * bracket returns. Syntax errors surface through GetException.
 */
using System.Collections.Immutable;
using System.Text;

namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryParser;

/// <summary>
/// Базовый класс парсера поисковых запросов
/// </summary>
public abstract class BaseSearchQueryParser : ISearchQueryParser
{
    #region Поля

    #region Операции
    
    /// <summary>
    /// Карта операций запроса на символ платформы
    /// </summary>
    protected abstract IImmutableDictionary<QueryOperation, QueryOperationBinding> OperationBindings { get; }
    /// <summary>
    /// Map операций запроса на символ для точного совпадения
    /// </summary>
    protected abstract IImmutableDictionary<string, (QueryOperationBinding operationBinding, bool isSymbol)> OperationBindingsByName { get; }
    /// <summary>
    /// Map операций запроса на символ для поиска без учета регистра
    /// </summary>
    protected abstract IImmutableDictionary<string, (QueryOperationBinding operationBinding, bool isSymbol)> OperationBindingsByNameIgnoreCase { get; }
    #endregion

    #region Символы
    
    /// <summary>
    /// Escape символы
    /// </summary>
    protected abstract IImmutableList<char> EscapedCharacters { get; }
    /// <summary>
    /// Символ для пробелов в запросе
    /// </summary>
    protected abstract char SpaceSymbol { get; }
    /// <summary>
    /// Символ любых последовательностей в запросе (там где * например)
    /// </summary>
    protected abstract char AnySymbol { get; }
    /// <summary>
    /// Набор разделителей в запросах
    /// </summary>
    protected abstract char[] SpaceDelimiters { get; }
    #endregion

    #endregion

    #region Конструкторы
    
    /// <summary>
    /// Конструктор базового класса парсера запросов
    /// </summary>
    /// <exception cref="SearchQueryParserInitException">Проблема описания с видом обработчика</exception>
    protected BaseSearchQueryParser()
    {
        // This runs inside the base constructor, so the overridden OperationBindings getter
        // executes before the derived constructor body and must not depend on state that body
        // assigns.
        var errorMessage = $"Некорректный класс {GetType().FullName}: некорректное описание {nameof(OperationBindings)}: ";
        // A null map yields null, and null is not true, so a missing map and an empty map both
        // throw here.
        if (OperationBindings?.Keys.Any() != true)
        {
            throw new SearchQueryParserInitException(errorMessage +
                                                     "Не объявлены биндинги.");
        }

        // Every named QueryOperation except Unknown needs a binding, because GetOperationValue
        // reads To from the lookup result without a null check. The missing operations are listed
        // in the exception. Only OperationBindings is checked here, not the two by-name maps.
        var notSupportedOperations = Enum.GetValues<QueryOperation>().Where(qo => !OperationBindings.ContainsKey(qo))
                                         .Where(qo => qo != QueryOperation.Unknown).ToArray();
        if (notSupportedOperations.Any()) throw new SearchQueryParserInitException(notSupportedOperations,
            errorMessage + ": объявлены не все биндинги");
    }
    #endregion
        
    #region Публичные методы
    
    /// <summary>
    /// Получить бинд вида операции
    /// </summary>
    /// <param name="operation">Вид операции</param>
    /// <returns>Бинд вида операции</returns>
    protected QueryOperationBinding GetOperationBinding(QueryOperation operation)
        => OperationBindings.GetValueOrDefault(operation);

    /// <summary>
    /// Получить бинд вида операции
    /// </summary>
    /// <param name="fromOperationValue">Входное значение</param>
    /// <param name="caseSensitiveOperator">Флаг чувствительности оператора к регистру</param>
    /// <returns>Бинд вида операции или null</returns>
    protected (QueryOperationBinding operationBinding, bool isSymbol)? GetOperationBinding(string fromOperationValue,
        bool caseSensitiveOperator)
        => (caseSensitiveOperator ? OperationBindingsByName : OperationBindingsByNameIgnoreCase).GetValueOrDefault(
            fromOperationValue);

    /// <summary>
    /// Получить вид операции
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <param name="caseSensitiveOperator">Флаг чувствительности оператора к регистру</param>
    /// <returns>Вид операции</returns>
    public QueryOperation GetOperation(string value, bool caseSensitiveOperator)
        => GetOperationBinding(value, caseSensitiveOperator)?.operationBinding?.Operation ??
           QueryOperation.Unknown;

    /// <summary>
    /// Попытаться получить вид операции
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <param name="operation">Вид оператора</param>
    /// <param name="caseSensitiveOperator">Флаг чувствительности оператора к регистру</param>
    /// <returns>Удалось ли определить вид операции</returns>
    public bool TryGetOperation(string value, out QueryOperation operation, bool caseSensitiveOperator)
    {
        operation = GetOperation(value, caseSensitiveOperator);
        // Unknown doubles as the not-found result, because GetOperation turns an unmapped value
        // into Unknown.
        return operation != QueryOperation.Unknown;
    }

    /// <summary>
    /// Получить значение операции
    /// </summary>
    /// <param name="operation">Операция</param>
    /// <returns>Значение операции</returns>
    public string GetOperationValue(QueryOperation operation)
        => GetOperationBinding(operation).To;
    
    /// <summary>
    /// Оператор ли это?
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <param name="caseSensitiveOperator">Флаг чувствительности оператора к регистру</param>
    /// <returns>Оператор?</returns>
    protected bool IsSymbolOperation(string value, bool caseSensitiveOperator)
        => GetOperationBinding(value, caseSensitiveOperator)?.isSymbol ?? false;
    
    /// <summary>
    /// Оператор ли это?
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <param name="caseSensitiveOperator">Флаг чувствительности оператора к регистру</param>
    /// <returns>Оператор?</returns>
    protected bool IsSymbolOperation(char value, bool caseSensitiveOperator)
        => IsSymbolOperation(value.ToString(), caseSensitiveOperator);
    
    /// <summary>
    /// Является ли символ разделителем?
    /// </summary>
    /// <param name="symbol">Проверяемый символ</param>
    /// <returns>Является ли символ разделителем?</returns>
    protected bool IsDelimiter(char symbol)
        => SpaceDelimiters.Contains(symbol);
    
    /// <summary>
    /// Является ли символ автоматическим экранированием?
    /// </summary>
    /// <param name="symbol">Проверяемый символ</param>
    /// <returns>Является ли символ автоматическим экранированием?</returns>
    protected bool IsEscaped(char symbol)
        => symbol == '\\';
    
    /// <summary>
    /// Преобразовать запрос из стандартный формат платформы
    /// </summary>
    /// <param name="query">Запрос пользователя</param>
    /// <param name="caseSensitiveOperator">Учитывать ли регистр операторов</param>
    /// <returns>Преобразованный запрос</returns>
    /// <exception cref="SearchQueryParserException">Ошибка парсинга запроса</exception>
    public string Parse(string query, bool caseSensitiveOperator = true)
        => Parse(query, default, caseSensitiveOperator).query;
    
    /// <summary>
    /// Прочитать слово из запроса
    /// </summary>
    /// <param name="query">Запрос пользователя</param>
    /// <param name="startIndex">Индекс начала слова</param>
    /// <param name="caseSensitiveOperator">Учитывать ли регистр операторов</param>
    /// <returns>Слово и позиция в тексте запроса</returns>
    protected (string word, int queryIndex) ReadWord(string query, int startIndex, bool caseSensitiveOperator)
    {
        // The first character alone decides the path. A symbol operator or a delimiter becomes a
        // one-character token; any other character starts a scan up to the next delimiter or
        // symbol operator.
        var word = query[startIndex].ToString();
        var queryIndex = startIndex + 1;
        if (!IsSymbolOperation(word, caseSensitiveOperator) && !IsDelimiter(word.First()))
        {
            for (; queryIndex < query.Length; queryIndex++)
            {
                var symbol = query[queryIndex];
                if (IsDelimiter(symbol) || IsSymbolOperation(symbol, caseSensitiveOperator))
                {
                    // Counts the backslashes directly before the stop character. An odd count
                    // means the character is escaped and stays inside the word: with space as a
                    // delimiter, 'a\ b' reads as one token, while 'a\\ b' stops at the space.
                    var escapedCount = 0;
                    var escapedEndIndex = queryIndex - 1;
                    while (escapedEndIndex >= 0 && IsEscaped(query[escapedEndIndex]))
                    {
                        escapedEndIndex--;
                        escapedCount++;
                    }
                    // Пробел экранированный
                    if (escapedCount > 0 && escapedCount % 2 == 1)
                        continue;

                    // Consumes the run of delimiters after the word, so the caller's next token
                    // starts at real content. A stop on a symbol operator consumes nothing, and
                    // that operator is read next as its own token.
                    while (queryIndex < query.Length && IsDelimiter(query[queryIndex]))
                        queryIndex++;
                    break;
                }
            }

            // The slice can include the skipped delimiters. For example, with space as a
            // delimiter, 'abc  def' read from 0 slices 'abc  ' (queryIndex 5), which the trim
            // below turns into 'abc', and 4 is returned.
            word = query[startIndex..queryIndex];
        }

        // Trims delimiters from both ends. A token made only of delimiters, including one from the
        // one-character path, becomes empty, and Parse treats it as whitespace.
        var startActualIndex = 0;
        var endActualIndex = word.Length - 1;
        while (startActualIndex < word.Length && IsDelimiter(word[startActualIndex])) startActualIndex++;
        while (endActualIndex > startActualIndex && IsDelimiter(word[endActualIndex])) endActualIndex--;
        word = startActualIndex <= endActualIndex
            ? word.Substring(startActualIndex, (endActualIndex - startActualIndex) + 1)
            : "";
        
        
        var actualWord = new StringBuilder();
        for (var i = 0; i < word.Length; i++)
        {
            var symbol = word[i];
            // Each character listed in EscapedCharacters gets a backslash in front unless the next
            // character is a symbol operator. For a listed character c, 'xcy' becomes 'x\cy'.
            if (EscapedCharacters.Contains(symbol))
            {
                if (i == word.Length - 1 || !IsSymbolOperation(word[i + 1], caseSensitiveOperator))
                    actualWord.Append('\\');
            }

            actualWord.Append(symbol);
        } 
        
        // Returns the index of the last consumed character, not one past it; for a one-character
        // token this is startIndex itself.
        return (actualWord.ToString(), queryIndex - 1);
    }
    #endregion
    
    #region Закрытые методы
    /// <summary>
    /// Parses from subqueryIndex to the end of the query or, inside brackets, up to the matching
    /// closing bracket. It returns the translated text and the index of the last consumed
    /// character. A subqueryIndex of 0 marks the top level; a nested call always starts at least
    /// one past its opening bracket.
    /// </summary>
    protected (string query, int lastQueryIndex) Parse(string query, int subqueryIndex, bool caseSensitiveOperator = true)
    {
        var builder = new StringBuilder();
        // Holds the operation group of the previous token, which decides whether the next token is
        // allowed. The starting group (brackets and phrase) accepts every operation, including a
        // leading And or Or.
        var nextSupportOperations = QueryOperation.OpenBracket | QueryOperation.CloseBracket | QueryOperation.Phrase;
        // clearFirstQueryText is true at the start and after a whitespace-only token; ReadWord
        // already absorbs whitespace that follows a plain word. findAnyWithOtherQueries drops the
        // "Or word+FindAny" half for the next word. findAnyInDifferenceClause is false while a
        // held-back FindAny waits for the next word. isAnyFinded is true right after a plain word.
        bool clearFirstQueryText = true,
            findAnyWithOtherQueries = false,
            findAnyInDifferenceClause = true,
            isAnyFinded = false;
        // One-based position of the most recent token start, used only in the trailing-operator
        // error.
        var lastWordPosition = 0;
        int wordEndIndex;
        // Each pass resumes one past the index the previous step consumed; the phrase and bracket
        // cases move wordEndIndex further on their own.
        for (var queryIndex = subqueryIndex; queryIndex < query.Length; queryIndex = wordEndIndex + 1)
        {
            string word;
            (word, wordEndIndex) = ReadWord(query, queryIndex, caseSensitiveOperator);
            lastWordPosition = queryIndex + 1;
            if (string.IsNullOrEmpty(word))
            {
                clearFirstQueryText = true;
                continue;
            }
            var operation = GetOperation(word, caseSensitiveOperator);
            
            // Rejects a token that the previous group does not allow. For example, 'a AND OR b'
            // fails at OR, because after And or Or only a word, Not, FindAny, a bracket or a
            // phrase may follow.
            if (!nextSupportOperations.IsSupportNextOperation(operation))
                throw GetException(query, queryIndex, "Ожидалось слово или предложение после оператора.");

            if (operation == QueryOperation.Unknown)
            {
                // Adds a SpaceSymbol separator unless the output already ends in a delimiter, or
                // the word directly follows a FindAny with no whitespace between them.
                if (builder.Length > 0 && !IsDelimiter(builder.ToString().Last()) &&
                    (nextSupportOperations != QueryOperation.FindAny || clearFirstQueryText))
                    builder.Append(SpaceSymbol);

                // Two plain words in a row are joined with an implicit And; a word that follows a
                // phrase, a bracket or a FindAny gets none.
                if (nextSupportOperations == QueryOperation.Unknown)
                {
                    builder.Append(GetOperationValue(QueryOperation.And));
                    builder.Append(SpaceSymbol);
                }

                // A FindAny that was held back is moved inside the brackets, in front of the word
                // and of its FindAny copy.
                var prependFindAny = !findAnyInDifferenceClause && nextSupportOperations == QueryOperation.FindAny;
                builder.Append(GetOperationValue(QueryOperation.OpenBracket));
                if (prependFindAny)
                    builder.Append(GetOperationValue(QueryOperation.FindAny));
                builder.Append(word);
                // Example: if And is bound to '&', Or to '|', the brackets to '(' and ')', FindAny
                // to '*', and SpaceSymbol is a space, then 'abc def' becomes '(abc | abc*) & (def
                // | def*)'. With findAnyWithOtherQueries set, only '(abc)' is written for a word.
                if (!findAnyWithOtherQueries)
                {
                    builder.Append(SpaceSymbol);
                    builder.Append(GetOperationValue(QueryOperation.Or));
                    builder.Append(SpaceSymbol);
                    if (prependFindAny)
                        builder.Append(GetOperationValue(QueryOperation.FindAny));
                    builder.Append(word);
                    builder.Append(GetOperationValue(QueryOperation.FindAny));
                }
                builder.Append(GetOperationValue(QueryOperation.CloseBracket));

                // isAnyFinded makes a FindAny that directly follows this word be held back, and
                // the FindAny flags are reset so that they affect only one word.
                nextSupportOperations = QueryOperation.Unknown;
                isAnyFinded = true;
                findAnyInDifferenceClause = true;
                findAnyWithOtherQueries = false;
            }
            else
            {
                // Uses the same separator rule as for words, plus one case: a FindAny written
                // straight after the previous token, without whitespace, is not separated from it.
                if (builder.Length > 0 && !IsDelimiter(builder.ToString().Last()) &&
                    (nextSupportOperations != QueryOperation.FindAny || clearFirstQueryText) &&
                    (operation != QueryOperation.FindAny || clearFirstQueryText))
                    builder.Append(SpaceSymbol);

                // Stores the group, not the operation, so And and Or are later tested as the
                // combined Binary value.
                nextSupportOperations = operation.GetOperationType();

                // A FindAny is written in place only when no whitespace precedes it and the
                // previous token was not a plain word. At the start, after whitespace or right
                // after a word, it is held back for the next word instead.
                if (operation != QueryOperation.FindAny || !isAnyFinded && !clearFirstQueryText)
                {
                    if (operation == QueryOperation.FindAny)
                        findAnyInDifferenceClause = true;
                    
                    builder.Append(GetOperationValue(operation));
                }
                else
                    findAnyInDifferenceClause = false;

                switch (operation)
                {
                    case QueryOperation.Phrase:
                        // Scans tokens after the opening phrase marker until a closing one. A
                        // marker followed at once by another marker is treated as part of the
                        // phrase, and the scan resumes after the pair.
                        var phraseStartIndex = wordEndIndex + 1;
                        var phraseFinded = false;
                        wordEndIndex = phraseStartIndex;
                        while (wordEndIndex < query.Length)
                        {
                            var (phrasePart, phrasePartIndex) = ReadWord(query, wordEndIndex, caseSensitiveOperator);
                            if (TryGetOperation(phrasePart, out var phraseOperation, caseSensitiveOperator) &&
                                phraseOperation == QueryOperation.Phrase)
                            {
                                // A closing marker that ends at or before phraseStartIndex means
                                // an empty phrase, such as two adjacent markers.
                                if (phrasePartIndex <= phraseStartIndex)
                                    throw GetException(query, phrasePartIndex, "Не указано слово для точного поиска");

                                if (phrasePartIndex < query.Length - 1)
                                {
                                    var (subPhrasePart, subPhrasePartIndex) =
                                        ReadWord(query, phrasePartIndex + 1, caseSensitiveOperator);
                                    if (TryGetOperation(subPhrasePart, out var subPhraseOperation,
                                            caseSensitiveOperator) && subPhraseOperation == QueryOperation.Phrase)
                                    {
                                        wordEndIndex = subPhrasePartIndex + 1;
                                        continue;
                                    }
                                }

                                phraseFinded = true;
                                break;
                            }

                            wordEndIndex = phrasePartIndex + 1;
                        }

                        if (!phraseFinded)
                            throw GetException(query, query.Length, "Неожиданный конец строки.");

                        // Copies the phrase text raw, without ReadWord's trimming or escaping.
                        // wordEndIndex points at the closing marker's first character, so the loop
                        // resumes at wordEndIndex + 1.
                        var preparedWord = query.Substring(phraseStartIndex, wordEndIndex - phraseStartIndex);
                        builder.Append(preparedWord);
                        builder.Append(GetOperationValue(QueryOperation.Phrase));
                        // Phrase, OpenBracket and FindAny all jump to the And case, which clears
                        // isAnyFinded and clearFirstQueryText.
                        goto case QueryOperation.And;
                    case QueryOperation.OpenBracket:
                        // The nested call writes the closing bracket itself and returns that
                        // bracket's index, so the loop resumes after it.
                        var (subquery, subQueryIndex) = Parse(query, wordEndIndex + 1, caseSensitiveOperator);
                        builder.Append(subquery);
                        wordEndIndex = subQueryIndex;
                        goto case QueryOperation.And;
                    case QueryOperation.CloseBracket:
                        // Inside a subquery, a closing bracket ends this call and a trailing space
                        // is added; at the top level, the bracket has no partner.
                        if (subqueryIndex > 0)
                        {
                            builder.Append(' ');
                            return (builder.ToString(), wordEndIndex);
                        }

                        throw GetException(query, queryIndex, "Найдена закрывающая скобка без открывающей.");
                    case QueryOperation.FindAny:
                        // QueryHasStartAndEndAnys checks the whole query, not the token. When the
                        // query both starts and ends with AnySymbol, words keep their "Or
                        // word+FindAny" half; otherwise the next word is written alone.
                        if (QueryHasStartAndEndAnys(query))
                            goto case QueryOperation.And;
                        findAnyWithOtherQueries = true;
                        goto case QueryOperation.And;
                    case QueryOperation.Unknown:
                        throw GetException(query, queryIndex, "Операция не определена.");
                    default:
                        throw new ArgumentOutOfRangeException(nameof(QueryOperation));
                    case QueryOperation.And:
                    case QueryOperation.Or:
                    case QueryOperation.Not:
                        isAnyFinded =
                        clearFirstQueryText = false;
                        break;
                }
            }

            // Any non-empty token ends the whitespace-seen state.
            clearFirstQueryText = false;
        }

        // A subquery that reaches the end of the input never met its closing bracket.
        if (subqueryIndex > 0)
            throw GetException(query, subqueryIndex, "Отсутствует закрывающая скобка.");

        // A query may not end on And, Or or Not; a trailing word, phrase or FindAny is accepted.
        if (nextSupportOperations == (QueryOperation.And | QueryOperation.Or) ||
            nextSupportOperations == QueryOperation.Not)
            throw GetException(query, lastWordPosition,
                "Неожиданный конец строки: ожидалось выражение после оператора.");

        return (builder.ToString(), query.Length);
    }
    
    /// <summary>
    /// Derived parsers can override this to raise their own exception type. All syntax errors in
    /// Parse go through it, except the ArgumentOutOfRangeException for an unlisted operation.
    /// </summary>
    protected virtual SearchQueryParserException GetException(string query, int index, string message)
        => new(query, index, message);
    
    /// <summary>
    /// Called only while a token is being processed, so the query is non-empty and both indexes
    /// exist.
    /// </summary>
    private bool QueryHasStartAndEndAnys(string query)
        => query[0] == AnySymbol && query[^1] == AnySymbol;

    #endregion
    
    #region Типы

    /// <summary>
    /// Описание перевода операции
    /// </summary>
    protected class QueryOperationBinding
    {
        /// <summary>
        /// Варианты перевода
        /// </summary>
        public QueryOperationFromValue[] From { get; }
        /// <summary>
        /// В чем переводим
        /// </summary>
        public string To { get; }
        /// <summary>
        /// Для какого вида операции
        /// </summary>
        public QueryOperation Operation { get; }

        /// <summary>
        /// Every constructor funnels into the array overload. String sources default to non-symbol,
        /// and char sources are marked as symbols.
        /// </summary>
        public QueryOperationBinding(QueryOperation operation, IEnumerable<string> from, string to)
            : this(operation, from.Select(f => new QueryOperationFromValue(f)).ToArray(), to)
        {
        }
        public QueryOperationBinding(QueryOperation operation, IEnumerable<(string from, bool isSymbol)> from, string to)
            : this(operation, from.Select(f => new QueryOperationFromValue(f.from, f.isSymbol)).ToArray(), to)
        {
        }
        public QueryOperationBinding(QueryOperation operation, (string from, bool isSymbol) from, string to)
            : this(operation, new[]{from}, to)
        {
        }
        public QueryOperationBinding(QueryOperation operation, string from, string to)
            : this(operation, new[] { from }, to)
        {
        }
        public QueryOperationBinding(QueryOperation operation, char from, string to)
            : this(operation, (from.ToString(), isSymbol: true), to)
        {
        }

        public QueryOperationBinding(QueryOperation operation, IEnumerable<char> from, string to)
            : this(operation, from.Select(f => (f.ToString(), isSymbol: true)), to)
        {
        }

        public QueryOperationBinding(QueryOperation operation, QueryOperationFromValue[] from, string to)
        {
            // A null source list fails too: null?.Any() gives null, which ?? turns into true.
            if (!from?.Any() ?? true)
                throw new SearchQueryParserInitException(operation, "Не указаны исходные значения оператора");

            // Null or empty source strings and an empty target are rejected, so every binding has
            // text to match and text to emit.
            if (from.Any(f => string.IsNullOrEmpty(f.Value)))
                throw new SearchQueryParserInitException(operation, "В исходном значении оператора найден пустой элемент");

            if (string.IsNullOrEmpty(to))
                throw new SearchQueryParserInitException(operation, "Не указано целевое значение оператора");
            
            From = from;
            To = to;
            Operation = operation;
        }

        /// <summary>
        /// Equality and hashing use Value only, so the same text marked as symbol and as non-symbol
        /// compares equal.
        /// </summary>
        public readonly struct QueryOperationFromValue
        {
            public QueryOperationFromValue(string value, bool isSymbol = false)
                => (Value, IsSymbol) = (value, isSymbol);

            public string Value { get; }
            public bool IsSymbol { get; } 
            
            /// <summary>
            /// Compares Value with ordinal string equality, so these operators are case-sensitive.
            /// </summary>
            public static bool operator ==(QueryOperationFromValue operationValue, string value) => operationValue.Value == value;
            public static bool operator !=(QueryOperationFromValue operationValue, string value) => !(operationValue == value);
            
            public bool Equals(QueryOperationFromValue other) => Value == other.Value;
            public override bool Equals(object obj)
                => obj is QueryOperationFromValue other && Equals(other);

            public override int GetHashCode()
                => Value.GetHashCode();
        }
    }
    
    #endregion

    #region Exceptions
    /// <summary>
    /// Ошибка инициализации парсера запросов поисковой системы
    /// </summary>
    public class SearchQueryParserInitException : Exception
    {
        /// <summary>
        /// Проблемные операции
        /// </summary>
        public QueryOperation[] Operations { get; }
        public SearchQueryParserInitException(QueryOperation[] operations, string message) : base(message)
            => Operations = operations;
        public SearchQueryParserInitException(QueryOperation operation, string message)
            : this(new[] { operation }, message)
        {
        }
        /// <summary>
        /// Leaves Operations as an empty array rather than null.
        /// </summary>
        public SearchQueryParserInitException(string message)
            : this(Array.Empty<QueryOperation>(), message)
        {
        }
    }
    #endregion
}
