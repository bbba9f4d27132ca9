using System.Threading;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler
{
	/// <summary>
	/// Crawls the source data and indexes it.
	/// </summary>
	public interface ICrawlerService
	{
		/// <summary>
		/// Id пользователя Платформы, выполнившего индексацию
		/// </summary>
		string UserId { get; set; }

		Task IndexAsync(CancellationToken cancellationToken = default);
	}
}
