using System.Threading;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components
{
	/// <summary>
	/// Checks the source for data changes.
	/// </summary>
	public interface IWatcherService
	{
		/// <summary>
		/// Проверяет новые обновления данных
		/// </summary>
		/// <param name="cancellationToken">Токен для отмены операции</param>
		Task CheckDataUpdatesAsync(CancellationToken cancellationToken = default);
	}
}
