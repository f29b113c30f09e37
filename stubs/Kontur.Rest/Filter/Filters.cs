// Stand-in for Kontur.Rest (not served by any registry): search filters (comparisons joined by and/or) and their
// text form for the "Filter" query parameter of the Portal search APIs.
// Text form: a comparison is  field op "value"  (op: eq or contains; quotes and backslashes in the
// value are escaped with a backslash); a logical filter is  (a and b)  or  (a or b).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Kontur.Rest.Filter
{
    public enum FilterType
    {
        ComparisonFilter,
        LogicalFilter
    }

    public enum ComparisonOperator
    {
        Equals,
        Contains
    }

    public enum LogicalOperator
    {
        And,
        Or
    }

    /// <summary>How field names are written: "base/inn" as "base/inn" (camelCase) or "Base/Inn" (first letters upper).</summary>
    public enum FilterFieldFormatMode
    {
        FieldsAsCamelCase,
        Uppercased
    }

    public interface IFilter
    {
        FilterType Type { get; }

        string SerializeToString(FilterFieldFormatMode mode = FilterFieldFormatMode.FieldsAsCamelCase);
    }

    public class Field
    {
        public Field(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class ComparisonFilter : IFilter
    {
        public ComparisonFilter(string field, object value, ComparisonOperator @operator = ComparisonOperator.Equals)
        {
            Field = new Field(field, value);
            Operator = @operator;
        }

        public Field Field { get; }

        public ComparisonOperator Operator { get; }

        public FilterType Type => FilterType.ComparisonFilter;

        public string SerializeToString(FilterFieldFormatMode mode)
        {
            return $"{FormatField(Field.Name, mode)} {OperatorName(Operator)} \"{Escape(FormatValue(Field.Value))}\"";
        }

        public override string ToString() => SerializeToString(FilterFieldFormatMode.FieldsAsCamelCase);

        private static string FormatField(string name, FilterFieldFormatMode mode)
        {
            var parts = name.Split('/');
            for (var i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0)
                    continue;
                var first = mode == FilterFieldFormatMode.Uppercased
                    ? char.ToUpperInvariant(parts[i][0])
                    : char.ToLowerInvariant(parts[i][0]);
                parts[i] = first + parts[i].Substring(1);
            }
            return string.Join("/", parts);
        }

        private static string FormatValue(object value)
        {
            switch (value)
            {
                case null:
                    return "";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        private static string Escape(string value) => value.Replace("\\", "\\\\").Replace("\"", "\\\"");

        private static string OperatorName(ComparisonOperator @operator)
        {
            switch (@operator)
            {
                case ComparisonOperator.Equals: return "eq";
                case ComparisonOperator.Contains: return "contains";
                default: throw new ArgumentOutOfRangeException(nameof(@operator));
            }
        }
    }

    public class LogicalFilter : IFilter
    {
        public LogicalFilter(LogicalOperator @operator, IList<IFilter> filters)
        {
            Operator = @operator;
            Filters = filters ?? throw new ArgumentNullException(nameof(filters));
        }

        public LogicalOperator Operator { get; }

        public IList<IFilter> Filters { get; }

        public FilterType Type => FilterType.LogicalFilter;

        public string SerializeToString(FilterFieldFormatMode mode)
        {
            var separator = Operator == LogicalOperator.And ? " and " : " or ";
            return "(" + string.Join(separator, Filters.Select(f => f.SerializeToString(mode))) + ")";
        }

        public override string ToString() => SerializeToString(FilterFieldFormatMode.FieldsAsCamelCase);
    }

    public static class FilterExtensions
    {
        /// <summary>All comparisons of a filter tree, depth first, left to right.</summary>
        public static IEnumerable<ComparisonFilter> EnumerateComparisonFilters(this IFilter filter)
        {
            switch (filter)
            {
                case ComparisonFilter comparison:
                    yield return comparison;
                    break;
                case LogicalFilter logical:
                    foreach (var inner in logical.Filters)
                    foreach (var comparison in inner.EnumerateComparisonFilters())
                        yield return comparison;
                    break;
                default:
                    throw new ArgumentException($"Unknown type of Filter: '{filter?.GetType().Name}'.");
            }
        }
    }
}
