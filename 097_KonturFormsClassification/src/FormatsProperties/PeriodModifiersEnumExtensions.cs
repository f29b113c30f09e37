/*
 * Bitwise helpers for period modifiers. Is returns true when the two values share any bit, unlike
 * PeriodsEnum's Is, which requires every bit of its argument.
 */
namespace Kontur.FormsClassification.FormatsProperties
{
	static class PeriodModifiersEnumExtensions
	{
		public static bool Is(this PeriodModifiersEnum periodModifiersEnum, PeriodModifiersEnum sourcePeriodModifiersEnum)
		{
			return (sourcePeriodModifiersEnum & periodModifiersEnum) != 0;
		}

		public static PeriodModifiersEnum Exclude(this PeriodModifiersEnum source, PeriodModifiersEnum target)
		{
			return source & ~target;
		}

		public static PeriodModifiersEnum Intersect(this PeriodModifiersEnum first, PeriodModifiersEnum second)
		{
			return first & second;
		}
	}
}
