using System.Collections.Immutable;

namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryParser;

/// <summary>
/// Groups operations into types. Each operation belongs to exactly one type, which GetOperationType
/// relies on through Single.
/// </summary>
public static class QueryOperationType
{
    #region Поля

    #region QueryOperation
    
    /// <summary>
    /// Операция над одним элементом/операцией
    /// </summary>
    public const QueryOperation Unary = QueryOperation.Not;
    /// <summary>
    /// Операция над двумя элементами/операциями
    /// </summary>
    public const QueryOperation Binary = QueryOperation.And | QueryOperation.Or;
    /// <summary>
    /// Операция, ищет любые последовательности
    /// </summary>
    public const QueryOperation FindAny = QueryOperation.FindAny;
    /// <summary>
    /// Остальные операции
    /// </summary>
    public const QueryOperation Other = QueryOperation.OpenBracket | QueryOperation.CloseBracket | QueryOperation.Phrase;
    /// <summary>
    /// Не определено
    /// </summary>
    public const QueryOperation Word = QueryOperation.Unknown;
    #endregion
    
    /// <summary>
    /// Поддержка типов операций последующими/предыдущими типами операций 
    /// </summary>
    private static readonly IImmutableDictionary<QueryOperation, QueryOperation> QueryNextOperationsSupport = new Dictionary<QueryOperation, QueryOperation>()
    {
        { QueryOperation.And | QueryOperation.Or | QueryOperation.Not, QueryOperation.Unknown | QueryOperation.Not | QueryOperation.FindAny | QueryOperation.OpenBracket | QueryOperation.CloseBracket | QueryOperation.Phrase },
        { QueryOperation.Unknown | QueryOperation.FindAny | QueryOperation.OpenBracket | QueryOperation.CloseBracket | QueryOperation.Phrase, QueryOperation.Unknown | QueryOperation.And | QueryOperation.Or | QueryOperation.Not | QueryOperation.FindAny | QueryOperation.OpenBracket | QueryOperation.CloseBracket | QueryOperation.Phrase },
    }.ToImmutableDictionary();
    #endregion
    
    #region Получение информации
    
    /// <summary>
    /// Получить все типы
    /// </summary>
    /// <returns>Все типы</returns>
    public static QueryOperation[] GetAllTypes()
        => new[]{Unary, Binary, FindAny, Word, Other};
    
    /// <summary>
    /// Поддерживается ли в текущей операции следующая операция
    /// </summary>
    /// <param name="currentOperation">Текущая операция</param>
    /// <param name="nextOperation">Следующая операция</param>
    /// <returns>Поддерживается?</returns>
    public static bool IsSupportedNextOperation(QueryOperation currentOperation, QueryOperation nextOperation)
        => QueryNextOperationsSupport.Any(qnos => qnos.Key.HasFlag(currentOperation) && qnos.Value.HasFlag(nextOperation));
    #endregion
}

/// <summary>
/// Operations are flags, so checks use HasFlag on the combined type masks.
/// </summary>
public static class QueryOperationExtension
{
    #region Публичные методы

    /// <summary>
    /// Поддерживается ли в текущей операции следующая операция
    /// </summary>
    /// <param name="operation">Текущая операция</param>
    /// <param name="nextOperation">Следующая операция</param>
    /// <returns>Поддерживается?</returns>
    public static bool IsSupportNextOperation(this QueryOperation operation, QueryOperation nextOperation)
        => QueryOperationType.IsSupportedNextOperation(operation, nextOperation);
    /// <summary>
    /// Получить тип к которому относится операция
    /// </summary>
    /// <param name="operation">Текущая операция</param>
    /// <returns>Тип в котором находится операция</returns>
    public static QueryOperation GetOperationType(this QueryOperation operation)
        => QueryOperationType.GetAllTypes().Single(qot => qot.HasFlag(operation));
    #endregion
}
