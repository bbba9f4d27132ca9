namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler
{
	/// <summary>
	/// Состояния индексирования 
	/// </summary>
	public enum IndexingState
	{
		/// <summary>
		/// Не известно (начало или ошибка в данных).
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Переиндексация
		/// </summary>
		Reindex = 1,
		/// <summary>
		/// Полная блочная индексация
		/// </summary>
		ReindexAll = 2,
		/// <summary>
		/// Обычное состояние после изначальной блочной индексации.
		/// </summary>
		Common = 3
	}
}
