/*
 * A contract that reads SourceMetadata from a file path, with an optional reRead flag that
 * defaults to false.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components.Metadata
{
	public interface ISourceMetadataReader
	{
		Task<SourceMetadata> ReadAsync(string metadataFilePath, bool reRead = false, CancellationToken cancellationToken = default);
	}
}
