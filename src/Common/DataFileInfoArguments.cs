/*
 * A plain settable holder for a blob handle, a user id and a byte size limit. It has no behavior
 * of its own.
 */
using Briraria.Platform.Search.Indexer.Services.Properties;

using Briraria.Platform.Storage.Blob;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Briraria.Platform.Search.Indexer.Services.Common
{
	public class DataFileInfoArguments
	{
		/// <summary>
		///     Путь до файла
		/// </summary>
		public Handle Handle { get; set; }

		public string UserId { get; set; }

		public long MaxFileSizeInBytes { get; set; }
	}
}
