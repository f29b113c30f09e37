/*
 * Returns the activity's value through GetValue with an empty type attribute, ignoring the row
 * position.
 */
namespace TelnoVik.LIT.DOM
{
	public class StatisticsActivityTypeResolver18 : StatisticsActivityTypeResolver
	{
		public string GetTypedValue(ActivityStatistics activityStatistics, bool isSameRow)
		{
			return activityStatistics.GetValue(string.Empty);
		}
	}
}
