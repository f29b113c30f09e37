using System.Linq.Expressions;

namespace TelnoVik.Talk.Common.Helpers;

/// <summary>
/// Builds member selectors and keyset comparisons for paging queries, in a form LINQ providers
/// translate (strings compare through string.Compare, other types through the comparison operators).
/// </summary>
public static class ExpressionHelper
{
    /// <summary>
    /// Selector e => e.A.B for a dotted member path.
    /// </summary>
    public static Expression<Func<TEntity, TMember>> BuildMemberSelector<TEntity, TMember>(string memberName)
    {
        var parameter = Expression.Parameter(typeof(TEntity), "e");
        Expression body = parameter;
        foreach (var part in memberName.Split('.'))
            body = Expression.PropertyOrField(body, part);
        if (body.Type != typeof(TMember))
            body = Expression.Convert(body, typeof(TMember));
        return Expression.Lambda<Func<TEntity, TMember>>(body, parameter);
    }

    /// <summary>
    /// Dotted path of the member a selector reads, e.g. "Owner.Id" for e => e.Owner.Id.
    /// </summary>
    public static string GetMemberName<TEntity, TMember>(Expression<Func<TEntity, TMember>> memberSelector)
    {
        var names = new Stack<string>();
        var expression = memberSelector.Body;
        if (expression is UnaryExpression { NodeType: ExpressionType.Convert } convert)
            expression = convert.Operand;
        while (expression is MemberExpression member)
        {
            names.Push(member.Member.Name);
            expression = member.Expression;
        }

        if (expression is not ParameterExpression || names.Count == 0)
            throw new ArgumentException($"Selector {memberSelector} does not read a member of the entity", nameof(memberSelector));
        return string.Join('.', names);
    }

    /// <summary>
    /// Body of "member after value": member &gt; value in ascending order, member &lt; value in
    /// descending order.
    /// </summary>
    public static Expression BuildCompareExpression<TEntity, TMember>(Expression<Func<TEntity, TMember>> memberSelector, TMember value, bool ascendingOrder)
    {
        var member = memberSelector.Body;
        var constant = Expression.Constant(value, typeof(TMember));
        if (typeof(TMember) == typeof(string))
        {
            var compare = Expression.Call(typeof(string).GetMethod(nameof(string.Compare), new[] { typeof(string), typeof(string) })!, member, constant);
            var zero = Expression.Constant(0);
            return ascendingOrder ? Expression.GreaterThan(compare, zero) : Expression.LessThan(compare, zero);
        }

        return ascendingOrder ? Expression.GreaterThan(member, constant) : Expression.LessThan(member, constant);
    }
}
