/*
 * Flag tests on PeriodsEnum. Is requires every bit of its argument to be present, so IsYearly,
 * IsQuarterly and the others also hold for combined values such as Year|Quarter.
 */
namespace Kontur.FormsClassification.FormatsProperties
{
	public static class PeriodsEnumExtensions
	{
		public static bool Is(this PeriodsEnum period, PeriodsEnum isPeriod)
		{
			return (period & isPeriod) == isPeriod;
		}

		public static bool IsYearly(this PeriodsEnum period)
		{
			return Is(period, PeriodsEnum.Year);
		}

		public static bool IsHalfyear(this PeriodsEnum period)
		{
			return Is(period, PeriodsEnum.Halfyear);
		}

		public static bool IsQuarterly(this PeriodsEnum period)
		{
			return Is(period, PeriodsEnum.Quarter);
		}

		public static bool IsMonthly(this PeriodsEnum period)
		{
			return Is(period, PeriodsEnum.Month);
		}
	}
}
