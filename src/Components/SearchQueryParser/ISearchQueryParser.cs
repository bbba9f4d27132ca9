using System;

namespace Briraria.Platform.Search.Indexer.Services.Components.SearchQueryParser
{
	/// <summary>
	/// Parses search queries and maps operator words to operations; the case-sensitive flag
	/// controls how operator words are matched.
	/// </summary>
	public interface ISearchQueryParser
	{
		string Parse(string query, bool caseSensitiveOperator = true);
		string GetOperationValue(QueryOperation operation);
		QueryOperation GetOperation(string value, bool caseSensitiveOperator);
		bool TryGetOperation(string value, out QueryOperation operation, bool caseSensitiveOperator);
	}

	/// <summary>
	/// Flags with one bit per operation, so several can be combined; Unknown is also a bit, not 0.
	/// </summary>
	[Flags]
	public enum QueryOperation
	{
		/// <summary>
		/// Неизвестный оператор
		/// </summary>
		Unknown = 1 << 0,

		/// <summary>
		/// Логическое И, пересечение
		/// </summary>
		And = 1 << 1,

		/// <summary>
		/// Логическое ИЛИ, объединение 
		/// </summary>
		Or = 1 << 2,

		/// <summary>
		/// Логическое НЕ
		/// </summary>
		Not = 1 << 3,

		/// <summary>
		/// Нечеткий поиск
		/// </summary>
		FindAny = 1 << 4,

		/// <summary>
		/// Открывающая скобка
		/// </summary>
		OpenBracket = 1 << 5,

		/// <summary>
		/// Закрывающая скобка
		/// </summary>
		CloseBracket = 1 << 6,

		/// <summary>
		/// Поиск точной фразы
		/// </summary>
		Phrase = 1 << 7,
	}
}
