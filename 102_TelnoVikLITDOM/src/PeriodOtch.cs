/*
 * Validates a pair of period sign and period number. Both empty passes. Otherwise the sign decides
 * which numbers are allowed: "0" only "04", "1" and "2" month numbers 01–12, "3" quarters 01–04,
 * "6" only "02", and "9" only "03". For example, ("6","02") passes and ("6","04") fails. Any other
 * sign, or a number without a sign, fails.
 */
namespace TelnoVik.LIT.DOM
{
	internal class PeriodOtch
	{
		private readonly string prizPeriodOtch;
		private readonly string numPeriodOtch;

		public PeriodOtch(string prizPeriodOtch, string numPeriodOtch)
		{
			this.prizPeriodOtch = prizPeriodOtch;
			this.numPeriodOtch = numPeriodOtch;
		}

		public bool Check()
		{
			if(prizPeriodOtch == string.Empty && numPeriodOtch == string.Empty)
				return true;
			switch (prizPeriodOtch)
			{
				case "0":
					return IsYearPeriodNumber();
				case "1":
				case "2":
					return IsMonthPeriodNumber();
				case "3":
					return IsQuarterPeriodNumber();
				case "6":
					return IsHalfYearPeriodNumber();
				case "9":
					return Is9MonthPeriodNumber();
				default:
					return false;
			}
		}

		private bool IsYearPeriodNumber()
		{
			return numPeriodOtch == "04";
		}

		private bool IsMonthPeriodNumber()
		{
			switch (numPeriodOtch)
			{
				case "01":
				case "11":
				case "02":
				case "12":
				case "03":
				case "04":
				case "05":
				case "06":
				case "07":
				case "08":
				case "09":
				case "10":
					return true;
				default:
					return false;
			}
		}

		private bool IsQuarterPeriodNumber()
		{
			switch (numPeriodOtch)
			{
				case "01":
				case "02":
				case "03":
				case "04":
					return true;
				default:
					return false;
			}
		}

		private bool IsHalfYearPeriodNumber()
		{
			return numPeriodOtch == "02";
		}

		private bool Is9MonthPeriodNumber()
		{
			return numPeriodOtch == "03";
		}
	}
}
