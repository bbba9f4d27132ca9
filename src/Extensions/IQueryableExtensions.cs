/*
 * Rewrites the query's expression so that Any(...) == true becomes a bare Any call, then rebuilds
 * the query on the same provider.
 */
using Briraria.Platform.Search.Indexer.Services.Visitors;
using System.Linq;

namespace Briraria.Platform.Search.Indexer.Services.Extensions
{
	public static class IQueryableExtensions
	{
		public static IQueryable<T> ConvertBinaryAnyToUnary<T>(this IQueryable<T> source)
		{
			BinaryAnyToUnaryConverter converter = new BinaryAnyToUnaryConverter();

			return converter.Convert(source);
		}
	}
}
