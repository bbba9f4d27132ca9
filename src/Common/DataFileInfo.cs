namespace Briraria.Platform.Search.Indexer.Services.Common
{
	/// <summary>
	/// File description returned with its content as a Base64 string.
	/// </summary>
	public class DataFileInfo
	{
		public string SerializedId { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Размер, при большом объеме может быть null
		/// </summary>         
		public long? SizeInBytes { get; set; }
		public string ContentBase64 { get; set; }

		public string ContentType { get; set; }
	}
}
