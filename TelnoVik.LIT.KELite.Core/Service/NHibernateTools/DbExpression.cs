/*
 * Search conditions are kept as a tree of expression nodes, made only through the static factories
 * of the abstract base. Each node renders itself to HQL by calling back into HqlConditionBuilder,
 * which holds the parameter list and reaches fields of other classes. Leaf nodes hand their field,
 * operator and value to the builder's Compare or IsEmpty, while the logic node recurses into its
 * parts and joins their text. Nodes compare by value, so two separately built copies of one
 * condition are equal and hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.KELite.Core.Service.NHibernateTools
{
    /// <summary>
    /// A condition on persisted data built by the search screens: field comparisons, membership in a set, emptiness,
    /// and their And/Or. <see cref="HqlConditionBuilder"/> turns it into a query condition whose values are parameters.
    /// Two expressions are equal when they state the same condition.
    /// </summary>
    public abstract class DbExpression
    {
        /// <summary>The condition that every row meets.</summary>
        public static DbExpression True { get; } = new ConstantDbExpression(true);

        /// <summary>The condition that no row meets.</summary>
        public static DbExpression False { get; } = new ConstantDbExpression(false);

        /// <summary>
        /// A null function here means the builder compares the bare property path.
        /// </summary>
        public static DbExpression FieldExpression(Field field, SqlOperator sqlOperator, object value) =>
            new FieldDbExpression(field, sqlOperator, value, null);

        /// <summary>The field, passed through the function first, compared with the value.</summary>
        public static DbExpression FieldExpression(Field field, SqlOperator sqlOperator, object value, ScalarSqlFunction function) =>
            new FieldDbExpression(field, sqlOperator, value, function);

        /// <summary>The parts joined by the operator; no parts at all is True for And and False for Or.</summary>
        public static DbExpression LogicExpression(LogicOperator logicOperator, params DbExpression[] expressions) =>
            new LogicDbExpression(logicOperator, expressions ?? new DbExpression[0]);

        public static DbExpression InExpression(Field field, IEnumerable values) => new InDbExpression(field, values, false);

        public static DbExpression NotInExpression(Field field, IEnumerable values) => new InDbExpression(field, values, true);

        /// <summary>The field holds nothing: no value, or the given empty value (such as an empty string).</summary>
        public static DbExpression IsEmptyExpression(Field field, object emptyValue) => new IsEmptyDbExpression(field, emptyValue);

        /// <summary>
        /// What "any value" means under the operator: every row for a comparison that asks for a match, no row for
        /// one that asks for no match (nothing is unlike every value).
        /// </summary>
        public static DbExpression AnyExpression(SqlOperator sqlOperator) => sqlOperator.IsNegative() ? False : True;

        /// <summary>
        /// Rendering can add named parameters to the builder, so the condition text must go to the
        /// query together with the Parameters of the same builder that rendered it.
        /// </summary>
        internal abstract string ToCondition(HqlConditionBuilder builder);

        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();
    }

    public sealed class ConstantDbExpression : DbExpression
    {
        internal ConstantDbExpression(bool value)
        {
            Value = value;
        }

        public bool Value { get; }

        /// <summary>
        /// Constants render as comparisons that are always true or always false, so they need no
        /// parameter and fit anywhere inside an and/or.
        /// </summary>
        internal override string ToCondition(HqlConditionBuilder builder) => Value ? "1=1" : "1=0";

        public override bool Equals(object obj) => obj is ConstantDbExpression other && other.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value ? "TRUE" : "FALSE";
    }

    public sealed class FieldDbExpression : DbExpression
    {
        internal FieldDbExpression(Field field, SqlOperator sqlOperator, object value, ScalarSqlFunction function)
        {
            Field = field ?? throw new ArgumentNullException(nameof(field));
            Operator = sqlOperator;
            Value = value;
            Function = function;
        }

        public Field Field { get; }
        public SqlOperator Operator { get; }
        public object Value { get; }
        public ScalarSqlFunction Function { get; }

        /// <summary>
        /// The builder applies the function to the path before comparing; when the field belongs to
        /// another class, the comparison ends up inside a sub-select.
        /// </summary>
        internal override string ToCondition(HqlConditionBuilder builder) => builder.Compare(Field, Operator, Value, Function);

        public override bool Equals(object obj) =>
            obj is FieldDbExpression other && other.Field.Equals(Field) && other.Operator == Operator &&
            Equals(other.Value, Value) && Equals(other.Function, Function);

        /// <summary>
        /// Function is left out of the hash; Equals also checks it, so equal expressions still hash
        /// alike.
        /// </summary>
        public override int GetHashCode() => unchecked(Field.GetHashCode() * 397 ^ (int)Operator ^ (Value?.GetHashCode() ?? 0));

        public override string ToString() => Field + " " + Operator + " " + Value;
    }

    public sealed class LogicDbExpression : DbExpression
    {
        internal LogicDbExpression(LogicOperator logicOperator, DbExpression[] expressions)
        {
            Operator = logicOperator;
            Expressions = expressions;
        }

        public LogicOperator Operator { get; }
        public DbExpression[] Expressions { get; }

        internal override string ToCondition(HqlConditionBuilder builder)
        {
            // An empty group renders as the identity of its join, so it neither narrows nor widens
            // an enclosing condition.
            if (Expressions.Length == 0)
                return Operator == LogicOperator.And ? "1=1" : "1=0";
            var joint = Operator == LogicOperator.And ? " and " : " or ";
            // The parentheses keep a group whole when it is nested under the other operator:
            // And(A, Or(B, C)) renders as "(a and (b or c))".
            return "(" + string.Join(joint, Expressions.Select(expression => expression.ToCondition(builder))) + ")";
        }

        /// <summary>
        /// The order of the parts counts, so And(A, B) is not equal to And(B, A); the hash below is
        /// order-dependent to match.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is LogicDbExpression other && other.Operator == Operator && other.Expressions.SequenceEqual(Expressions);

        /// <summary>
        /// The hash folds each part's hash into a seed taken from the operator's number.
        /// </summary>
        public override int GetHashCode() => Expressions.Aggregate((int)Operator, (hash, expression) => unchecked(hash * 397 ^ expression.GetHashCode()));

        public override string ToString() => "(" + string.Join(" " + Operator + " ", Expressions.Select(e => e.ToString())) + ")";
    }

    public sealed class InDbExpression : DbExpression
    {
        internal InDbExpression(Field field, IEnumerable values, bool negated)
        {
            Field = field ?? throw new ArgumentNullException(nameof(field));
            // The values are enumerated once, here, into an array. Later changes to the source
            // collection do not reach the condition, and a null collection throws at once.
            Values = (values ?? throw new ArgumentNullException(nameof(values))).Cast<object>().ToArray();
            Negated = negated;
        }

        public Field Field { get; }
        public object[] Values { get; }
        public bool Negated { get; }

        /// <summary>
        /// The builder renders an empty set as 1=0 (1=1 when negated). A negated set also keeps
        /// rows whose field is null.
        /// </summary>
        internal override string ToCondition(HqlConditionBuilder builder) =>
            builder.Compare(Field, Negated ? SqlOperator.NonInset : SqlOperator.Inset, Values, null);

        public override bool Equals(object obj) =>
            obj is InDbExpression other && other.Field.Equals(Field) && other.Negated == Negated && other.Values.SequenceEqual(Values);

        /// <summary>
        /// Only the number of values enters the hash, not the values themselves; that stays
        /// consistent with the element-wise equality above.
        /// </summary>
        public override int GetHashCode() => unchecked(Field.GetHashCode() * 397 ^ Values.Length ^ (Negated ? 1 : 0));

        public override string ToString() => Field + (Negated ? " not in (" : " in (") + string.Join(", ", Values) + ")";
    }

    public sealed class IsEmptyDbExpression : DbExpression
    {
        internal IsEmptyDbExpression(Field field, object emptyValue)
        {
            Field = field ?? throw new ArgumentNullException(nameof(field));
            EmptyValue = emptyValue;
        }

        public Field Field { get; }
        public object EmptyValue { get; }

        /// <summary>
        /// With a null empty value this renders "path is null". Otherwise it also matches rows
        /// equal to that value, e.g. an empty string.
        /// </summary>
        internal override string ToCondition(HqlConditionBuilder builder) => builder.IsEmpty(Field, EmptyValue);

        public override bool Equals(object obj) => obj is IsEmptyDbExpression other && other.Field.Equals(Field) && Equals(other.EmptyValue, EmptyValue);

        /// <summary>
        /// EmptyValue is not hashed; Equals checks it, so equal expressions still share a hash.
        /// </summary>
        public override int GetHashCode() => Field.GetHashCode() ^ 0x5a5a;

        public override string ToString() => Field + " is empty";
    }
}
