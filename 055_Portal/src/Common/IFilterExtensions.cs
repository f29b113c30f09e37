/*
 * Helpers over filter trees: AND-combining that tolerates null, lookup by field name, and a
 * recursive restriction check. The public IsRestricted dispatches on FilterType to the private
 * overloads for comparison and logical filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.Rest.Filter;
using Kontur.Utilities;

namespace Portal.Common
{
	public static class IFilterExtensions
	{
		/// <summary>
		/// If one side is null, the other side is returned unchanged, so two nulls give null;
		/// otherwise the result is a new AND node with two children.
		/// </summary>
		public static IFilter And(this IFilter filter, IFilter anotherFilter)
		{
			if(filter == null)
				return anotherFilter;
			if(anotherFilter == null)
				return filter;
			return new LogicalFilter(
				LogicalOperator.And,
				new List<IFilter>
				{
					filter,
					anotherFilter
				});
		}

		public static bool ContainsField(this IFilter filter, string fieldName)
		{
			// Field names are compared ordinally, ignoring case.
			return filter.EnumerateFieldNames().Any(p => p.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
		}

		public static IEnumerable<string> EnumerateFieldNames(this IFilter filter)
		{
			return filter.EnumerateComparisonFilters().Select(f => f.Field.Name);
		}

		public static bool IsRestricted(this IFilter filter)
		{
			switch(filter.Type)
			{
				case FilterType.ComparisonFilter:
					return IsRestricted((ComparisonFilter)filter);
				case FilterType.LogicalFilter:
					return IsRestricted((LogicalFilter)filter);
			}
			throw new ArgumentException($"Unknown type of Filter: '{filter.GetType().Name}'.");
		}

		private static bool IsRestricted(LogicalFilter filter)
		{
			// A logical node is restricted when every child is restricted and the node is an AND.
			// For example, AND(inn Equals x, name Contains y) gives true, and the same pair under
			// OR gives false. An AND with no children counts as restricted.
			return filter.Filters.All(f => IsRestricted(f))
			       && filter.Operator == LogicalOperator.And;
		}

		private static bool IsRestricted(ComparisonFilter filter)
		{
			// A comparison is restricted when its field is not {base-any}, its value is not
			// {blank}, and its operator is Equals or Contains.
			return
				!StringHelpers.IgnoreCaseEquals(filter.FieldName(), "{base-any}") &&
				!StringHelpers.IgnoreCaseEquals(filter.FieldValue(), "{blank}") &&
				(filter.Operator == ComparisonOperator.Equals || filter.Operator == ComparisonOperator.Contains);
		}
	}
}
