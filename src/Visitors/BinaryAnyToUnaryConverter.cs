/*
 * An expression visitor that replaces x == true, where x is a call to a method named Any, with the
 * call itself; all other binary nodes are visited normally. Convert runs it over a query's tree
 * and creates a new query from the same provider. Only a true constant on the right side matches,
 * so true == x and x == false are left unchanged.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Briraria.Platform.Search.Indexer.Services.Visitors
{
	class BinaryAnyToUnaryConverter : ExpressionVisitor
	{
		internal IQueryable<T> Convert<T>(IQueryable<T> source)
		{
			Expression sourceExpression = source.Expression;
			Expression visitedExpression = Visit(sourceExpression);

			return source.Provider.CreateQuery<T>(visitedExpression);
		}

		protected override Expression VisitBinary(BinaryExpression node)
		{
			ConstantExpression rightExpression = node.Right as ConstantExpression;

			if (rightExpression != null && rightExpression.Type == typeof(bool) && (bool)rightExpression.Value)
			{
				MethodCallExpression possibleAnyMethodCall = node.Left as MethodCallExpression;

				// The match is by method name only, so any method called Any is treated the same
				// way.
				if (node.NodeType == ExpressionType.Equal && possibleAnyMethodCall != null && possibleAnyMethodCall.Method.Name == nameof(Queryable.Any))
				{
					// Visiting the call also rewrites any such comparisons nested inside its
					// arguments.
					return Visit(possibleAnyMethodCall);
				}
			}
			return base.VisitBinary(node);
		}
	}
}
