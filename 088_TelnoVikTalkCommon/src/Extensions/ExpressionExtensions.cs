/*
 * Combines two predicate expressions into a single lambda joined by AndAlso or OrElse, and the
 * result stays an expression tree rather than a compiled delegate. A private visitor replaces each
 * input's own parameter with one shared new parameter, so both bodies refer to the same argument.
 */
using System.Linq.Expressions;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class ExpressionExtensions
    {
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left,
                                                       Expression<Func<T, bool>> right)
        {
            var parameter = Expression.Parameter(typeof(T), "x");
            // Without this substitution, the combined body would refer to two different parameter
            // objects while the new lambda declares only one, and the resulting lambda would be
            // invalid.
            Expression leftVisitor = new ReplaceExpressionVisitor(left.Parameters[0], parameter).Visit(left.Body);
            Expression rightVisitor = new ReplaceExpressionVisitor(right.Parameters[0], parameter).Visit(right.Body);
            // AndAlso short-circuits, so the right body runs only when the left is true. Or below
            // uses OrElse, which runs the right body only when the left is false.
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(leftVisitor, rightVisitor), parameter);
        }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left,
                                                      Expression<Func<T, bool>> right)
        {
            var parameter = Expression.Parameter(typeof(T), "x");
            Expression leftVisitor = new ReplaceExpressionVisitor(left.Parameters[0], parameter).Visit(left.Body);
            Expression rightVisitor = new ReplaceExpressionVisitor(right.Parameters[0], parameter).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(leftVisitor, rightVisitor), parameter);
        }

        private class ReplaceExpressionVisitor : ExpressionVisitor
        {
            public ReplaceExpressionVisitor(Expression oldValue, Expression newValue)
            {
                this.oldValue = oldValue;
                this.newValue = newValue;
            }

            /// <summary>
            /// Nodes are matched by reference, so only that exact parameter instance is swapped,
            /// and every other node is visited normally.
            /// </summary>
            public override Expression? Visit(Expression? node) => ReferenceEquals(node, oldValue) ? newValue : base.Visit(node);

            private readonly Expression oldValue;
            private readonly Expression newValue;
        }
    }
}
