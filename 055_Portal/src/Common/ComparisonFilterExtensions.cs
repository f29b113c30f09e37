/*
 * Shorthands for a comparison filter's field name and for its value rendered through ToString; the
 * restriction check in IFilterExtensions uses both.
 */
using Kontur.Rest.Filter;

namespace Portal.Common
{
	public static class ComparisonFilterExtensions
	{
		public static string FieldName(this ComparisonFilter filter)
		{
			return filter.Field.Name;
		}

		public static string FieldValue(this ComparisonFilter filter)
		{
			return filter.Field.Value.ToString();
		}
	}
}
