// Stand-in for the NSpecifications package (not served by any registry): a specification built
// from a predicate expression, combined with &, and usable wherever a predicate delegate is.
using System;
using System.Linq.Expressions;

namespace NSpecifications
{
	public class Spec<T>
	{
		private readonly Expression<Func<T, bool>> _expression;
		private Func<T, bool> _predicate;

		public Spec(Expression<Func<T, bool>> expression)
		{
			_expression = expression ?? throw new ArgumentNullException(nameof(expression));
		}

		/// <summary>
		/// Satisfied when both specifications are.
		/// </summary>
		public static Spec<T> operator &(Spec<T> left, Spec<T> right)
		{
			var parameter = left._expression.Parameters[0];
			return new Spec<T>(Expression.Lambda<Func<T, bool>>(
				Expression.AndAlso(left._expression.Body, Expression.Invoke(right._expression, parameter)), parameter));
		}

		public static implicit operator Func<T, bool>(Spec<T> spec)
			=> spec._predicate ??= spec._expression.Compile();
	}
}
