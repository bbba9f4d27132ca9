/*
 * An internal contract exposing a Build step, a binary where-expression and a sequence of string
 * ids.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Briraria.Platform.Search.Indexer.Services.Extensions.Predicates
{
	internal interface IPredicateByPKBuilder
	{
		void Build();
		BinaryExpression WhereExpression { get; }
		IEnumerable<string> Ids { get; }
	}
}
