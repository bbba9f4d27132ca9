using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Briraria.Platform.Search.Indexer.Services.Components.Crawler;
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

namespace Briraria.Platform.Search.Indexer.Services.Components.Indexer
{
	/// <summary>
	/// Manages search indexes and their documents.
	/// </summary>
	public interface IIndexerService
	{
		/// <summary>
		/// Имя группы индексов по умолчанию
		/// </summary>
		const string DefaultGroupName = "Default";

		/// <summary>
		/// Символы для игнорирования групп индексов
		/// </summary>
		const string IgnoreGroups = "[None]";

		/// <summary>
		/// Добавить объекты в индекс
		/// </summary>
		/// <param name="indexName">Имя индекса</param>
		/// <param name="fieldGroups">Группы полей индекса</param>
		/// <param name="objects">Объекты для добавления</param>
		/// <param name="entity">Настройки сущности</param>
		/// <param name="cancellationToken">Cancellation token</param>
		/// <returns>Возвращает объекты, в которых ошибки при индексации</returns>
		Task<IndexerResponse> AddToIndexAsync(string indexName, Dictionary<string, FieldInfo[]> fieldGroups, object[] objects, SourceMetadata.Entity entity, CancellationToken cancellationToken = default);

		/// <summary>
		/// Удалить объекты из поискового индекса
		/// </summary>
		/// <param name="indexName">Имя индекса</param>
		/// <param name="objectId">Идентификатор объекта для удаления</param>
		/// <param name="cancellationToken">Cancellation token</param>
		/// <returns>Возвращает объекты, в которых ошибки при удалении</returns>
		Task<IndexerResponse> DeleteFromIndexAsync(string indexName, IEnumerable<string> objectId , CancellationToken cancellationToken = default);

		/// <summary>
		/// Добавить индекс
		/// </summary>
		/// <param name="indexName">Имя индекса</param>
		/// <param name="type">Тип индекса</param>
		/// <param name="fieldGroups">Группы полей для индекса</param>
		/// <param name="entity">Настройки сущности</param>
		/// <param name="cancellationToken">Cancellation token</param>
		Task AddIndexAsync(string indexName, Type type, Dictionary<string, FieldInfo[]> fieldGroups, SourceMetadata.Entity entity, CancellationToken cancellationToken = default);

		/// <summary>
		/// Удалить индекс
		/// </summary>
		/// <param name="indexName">Наименование индекса</param>
		/// <param name="type">Тип индекса</param>
		/// <param name="cancellationToken">Cancellation token</param>
		Task<bool> DeleteIndexAsync(string indexName, Type type, CancellationToken cancellationToken = default);

		/// <summary>
		/// Проверяет, существует ли индекс
		/// </summary>
		/// <param name="indexName">Наименование индекса</param>
		/// <param name="cancellationToken">Cancellation token</param>
		/// <returns>true или false</returns>
		Task<bool> HasIndexAsync(string indexName, CancellationToken cancellationToken = default);
	}
}
