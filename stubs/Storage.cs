// Stand-in for the platform's storage package (not served by any registry): the blob handle, the
// business exception, the type, exception and expression helpers and the database context that
// the library calls. The real context sends key records to the database as a table-valued
// parameter; InMemoryDbContext queries them in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Briraria.Platform.Storage
{
	public interface IDbContext
	{
		/// <summary>
		/// A query over the given records, to be joined with the other queries of the context.
		/// </summary>
		IQueryable<T> AsQueryable<T>(IEnumerable<T> records) where T : class;
	}

	public class InMemoryDbContext : IDbContext
	{
		public IQueryable<T> AsQueryable<T>(IEnumerable<T> records) where T : class
			=> records.ToList().AsQueryable();
	}
}

namespace Briraria.Platform.Storage.Blob
{
	/// <summary>
	/// Reference to a stored blob.
	/// </summary>
	public class Handle
	{
	}
}

namespace Briraria.Platform.Storage.Exceptions
{
	/// <summary>
	/// An error in the user's input or in a business rule, as opposed to a system failure.
	/// </summary>
	public class BusinessLogicException : Exception
	{
		public BusinessLogicException(string message) : base(message)
		{
		}
	}
}

namespace Briraria.Platform.Storage.Extensions
{
	public static class ExceptionExtensions
	{
		/// <summary>
		/// The message of the exception, then those of its inner exceptions when includeInner is
		/// set, one a line, each followed by its stack trace when includeStackTrace is set.
		/// </summary>
		public static string GetAllMessages(this Exception exception, bool includeInner, bool includeStackTrace)
		{
			var messages = new List<string>();
			for (var current = exception; current != null; current = includeInner ? current.InnerException : null)
			{
				messages.Add(includeStackTrace ? current.Message + Environment.NewLine + current.StackTrace : current.Message);
			}

			return string.Join(Environment.NewLine, messages);
		}
	}

	public static class NullableTypeExtensions
	{
		public static bool IsNullable(this Type type)
			=> Nullable.GetUnderlyingType(type) != null;

		/// <summary>
		/// T for Nullable&lt;T&gt;, otherwise the type itself.
		/// </summary>
		public static Type UnwrapNullableType(this Type type)
			=> Nullable.GetUnderlyingType(type) ?? type;
	}

	public static class ExpressionExtensions
	{
		/// <summary>
		/// The expressions joined with OR; a single expression is returned as itself, and none gives
		/// the constant false.
		/// </summary>
		public static Expression Or(this IEnumerable<Expression> expressions)
			=> expressions.Any() ? expressions.Aggregate(Expression.OrElse) : Expression.Constant(false);
	}
}
