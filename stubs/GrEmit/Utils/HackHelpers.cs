// Stand-in for GrEmit.Utils (not served by any registry): picks the method out of a lambda, for
// emitting a call to it.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace GrEmit.Utils
{
    public static class HackHelpers
    {
        public static MethodInfo GetMethodDefinition<T>(Expression<Func<T, object>> expression) => GetMethod(expression.Body);

        public static MethodInfo GetMethodDefinition<T>(Expression<Action<T>> expression) => GetMethod(expression.Body);

        /// <summary>
        /// The property the lambda reads, e.g. GetProp&lt;List&lt;string&gt;&gt;(l =&gt; l.Count).
        /// </summary>
        public static PropertyInfo GetProp<T>(Expression<Func<T, object>> expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            if (body is MemberExpression member && member.Member is PropertyInfo property)
                return property;
            throw new ArgumentException("Expression does not read a property: " + body);
        }

        /// <summary>
        /// Looks through conversions (the boxing to object) to the call or operator the lambda makes; a
        /// generic method comes back as its definition.
        /// </summary>
        private static MethodInfo GetMethod(Expression body)
        {
            while (body is UnaryExpression unary && unary.Method == null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;

            MethodInfo method;
            switch (body)
            {
                case MethodCallExpression call:
                    method = call.Method;
                    break;
                case BinaryExpression binary when binary.Method != null:
                    method = binary.Method;
                    break;
                case UnaryExpression unary when unary.Method != null:
                    method = unary.Method;
                    break;
                default:
                    throw new ArgumentException("Expression does not call a method: " + body);
            }
            return method.IsGenericMethod ? method.GetGenericMethodDefinition() : method;
        }
    }
}
