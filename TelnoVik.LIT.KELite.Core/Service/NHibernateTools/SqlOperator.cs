namespace TelnoVik.LIT.KELite.Core.Service.NHibernateTools
{
    /// <summary>
    /// How a field is compared with a value in a <see cref="DbExpression"/>. The search screens name one comparison in
    /// several ways; each such name is the same value.
    /// </summary>
    public enum SqlOperator
    {
        Equals = 0,
        Equal = Equals,
        Eq = Equals,
        EqualOperator = Equals,
        /// <summary>An organization filter's own comparison: all of the organization's fields equal.</summary>
        And = Equals,

        NotEquals = 1,
        NotEqual = NotEquals,
        NotEq = NotEquals,

        GreaterThan = 2,
        Greater = GreaterThan,

        GreaterThanOrEqual = 3,
        GreaterEquals = GreaterThanOrEqual,
        GreaterOrEqual = GreaterThanOrEqual,
        GreaterOrEquals = GreaterThanOrEqual,

        LessThan = 4,
        Less = LessThan,

        LessThanOrEqual = 5,
        LessEquals = LessThanOrEqual,
        LessOrEqual = LessThanOrEqual,

        /// <summary>The value is a LIKE pattern (% and _).</summary>
        Like = 6,
        /// <summary>Requisites text (INN, KPP, names) matched as a pattern.</summary>
        OrgRequisitesEquals = Like,

        NotLike = 7,
        OrgRequisitesNotEquals = NotLike,

        /// <summary>The value is found anywhere in the field.</summary>
        Contains = 8,
        MatchSubstring = Contains,

        NotContains = 9,
        MatchSubstringNot = NotContains,

        /// <summary>The field is one of the values (a single value is a set of one).</summary>
        Inset = 10,
        NonInset = 11
    }

    /// <summary>How the parts of a <see cref="DbExpression.LogicExpression(LogicOperator, DbExpression[])"/> are joined.</summary>
    public enum LogicOperator
    {
        And,
        Or
    }

    public static class SqlOperatorExtensions
    {
        /// <summary>True for the comparisons that ask for a field not to match.</summary>
        public static bool IsNegative(this SqlOperator sqlOperator) =>
            sqlOperator == SqlOperator.NotEquals || sqlOperator == SqlOperator.NotLike ||
            sqlOperator == SqlOperator.NotContains || sqlOperator == SqlOperator.NonInset;
    }
}
