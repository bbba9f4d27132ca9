/*
 * A serializable exception with the usual empty, message, and message-plus-inner constructors. It
 * adds no members.
 */
using System;

namespace Briraria.Platform.Search.Indexer.Services.Components.Indexer
{
	[Serializable]
	public class IndexerException : Exception
	{
		public IndexerException() {}
		public IndexerException(string message) : base(message) { }
		public IndexerException(string message, Exception innerException): base(message, innerException) {}
	}
}
