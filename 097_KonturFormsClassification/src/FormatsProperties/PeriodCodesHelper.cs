/*
 * Parses and normalizes the period descriptors of forms and turns them into date ranges. Period
 * codes are dash-separated strings that PeriodParser reads. Title instances are
 * underscore-separated strings that are read field by field. Normalization first masks an instance
 * by what the form's TitleDescription allows. It then applies three parallel rule tables: when a
 * detecting entry matches, the matching reset entry clears flags and the set entry adds flags.
 * Date ranges come from a year plus a period value, from an act date, or from custom bounds. Form
 * properties supply the title description and the code for each period value.
 */
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Core.FormatsProperties;
using System;
using System.Collections.Generic;
using System.Globalization;
using Kontur.FormsClassification.Trash;

namespace Kontur.FormsClassification.FormatsProperties
{
	public class PeriodCodesHelper : IPeriodCodesHelper
	{
		public PeriodCodesHelper(
			IFormatProperties formatProperties,
			ClassificationTrash classificationTrash)
		{
			this.formatProperties = formatProperties;
			this.classificationTrash = classificationTrash;
		}

		/// <summary>
		/// Both codes pass through NormalizeCode first, so "01-010-3" equals "1-10-3".
		/// </summary>
		public bool AreCodesEqual(string code1, string code2)
		{
			return NormalizeCode(code1) == NormalizeCode(code2);
		}

		public void ParsePeriodsString(string code, out PeriodsEnum period, out PeriodModifiersEnum periodModifiers, out int periodNumber)
		{
			PeriodParser.ParsePeriodsString(code, out period, out periodModifiers, out periodNumber);
		}

		public int GetPeriodNumberFromCode(string code)
		{
			return PeriodParser.GetPeriodNumberFromCode(code);
		}

		public bool TryParsePeriodsString(string code, out PeriodsEnum period, out PeriodModifiersEnum periodModifiers, out int periodNumber)
		{
			return PeriodParser.TryParsePeriodsString(code, out period, out periodModifiers, out periodNumber);
		}

		/// <summary>
		/// Throws InvalidOperationException whenever TryParseTitleInstance returns false.
		/// </summary>
		public TitleInstance ParseTitleInstance(string serializedTitleInstane)
		{
			TitleInstance titleInstance;
			if (!TryParseTitleInstance(serializedTitleInstane, out titleInstance))
				throw new InvalidOperationException($"Not able to parse title instance from string '{serializedTitleInstane}'");
			return titleInstance;
		}

		/// <summary>
		/// Fields are read in this order: period, period modifiers, form modifiers, period number,
		/// year, correction number. Fields past the sixth are ignored. On failure, titleInstance
		/// keeps the fields that were filled before the failing one.
		/// </summary>
		public bool TryParseTitleInstance(string serializedTitleInstane, out TitleInstance titleInstance)
		{
			titleInstance = new TitleInstance();
			if (String.IsNullOrEmpty(serializedTitleInstane))
				return false;
			var splitted = serializedTitleInstane.Split('_');
			if (splitted.Length < 6)
				return false;

			PeriodsEnum period;
			// Only the period field is parsed with checkSingle.
			if (!EnumParser.TryParseEnum(splitted[0], out period, checkSingle: true))
				return false;
			titleInstance.Period = period;

			PeriodModifiersEnum periodModifiers;
			if (!EnumParser.TryParseEnum(splitted[1], out periodModifiers))
				return false;
			titleInstance.PeriodModifiers = periodModifiers;

			FormModifiersEnum formModifiers;
			if (!EnumParser.TryParseEnum(splitted[2], out formModifiers))
				return false;
			titleInstance.FormModifiers = formModifiers;

			int parsedInt;
			// The fourth field is parsed only when the period lacks the Year bit. For a yearly
			// instance it may hold any text and parsing still succeeds.
			if ((period & PeriodsEnum.Year) == 0)
			{
				if (!EnumParser.TryParseToInt(splitted[3], 10, out parsedInt))
					return false;
				titleInstance.PeriodNumber = parsedInt;
			}

			if (!EnumParser.TryParseToInt(splitted[4], 10, out parsedInt))
				return false;
			titleInstance.Year = parsedInt;

			// The sixth field is parsed only when the Corrections bit is set. Otherwise its
			// content does not matter.
			if ((formModifiers & FormModifiersEnum.Corrections) != 0)
			{
				if (!EnumParser.TryParseToInt(splitted[5], 10, out parsedInt))
					return false;
				titleInstance.CorrectionNumber = parsedInt;
			}

			return true;
		}

		public TitleInstance NormalizeTitleInstance(TitleInstance titleInstance, TitleDescription titleDescription)
		{
			var normalizedInstance = titleInstance;
			normalizedInstance.Period &= titleDescription.Period; // use only available periods
			normalizedInstance.PeriodModifiers &= titleDescription.PeriodModifiers; // use only available period modifiers
			normalizedInstance.FormModifiers &= titleDescription.FormModifiers; // use only available form modifiers
			// A cumulative form adds Cumulative to the other period modifiers.
			if (titleDescription.IsCumulative)
				normalizedInstance.PeriodModifiers |= PeriodModifiersEnum.Cumulative;
			
			// Cumulative is added before hard normalization so the rule tables can see it. For
			// example, a cumulative fourth quarter is then rewritten by the fifth rule.
			return HardNormalizeTitleInstance(normalizedInstance);
		}

		public TitleInstance HardNormalizeTitleInstance(TitleInstance titleInstance)
		{
			var normalizedInstance = titleInstance;
			// The rules run in list order on the running result, so earlier rules change what
			// later ones see. Rule index 1 clears Reorganization, so an instance with both
			// IntermidiateOrFinal and Reorganization no longer triggers rule index 2, which clears
			// Partnership. A cumulative quarter 1 only loses Cumulative. A cumulative quarter 4
			// becomes Year with period number 0.
			for (var i = 0; i < abuseDetectingFlags.Count; i++)
			{
				if (FlagsMatch(normalizedInstance, abuseDetectingFlags[i]))
					normalizedInstance = ApplyFlags(ApplyFlags(normalizedInstance, abuseResetFlags[i], reset: true), abuseSetFlags[i]);
			}

			// cut abuses
			if ((normalizedInstance.Period & PeriodsEnum.Year) != 0)
				normalizedInstance.PeriodNumber = 0;
			// A null period also drops its number, so a period number survives only alongside a
			// numbered period.
			if (normalizedInstance.Period == PeriodsEnum.NullPeriod)
				normalizedInstance.PeriodNumber = 0;
			if ((normalizedInstance.FormModifiers & FormModifiersEnum.Corrections) == 0)
				normalizedInstance.CorrectionNumber = 0;

			return normalizedInstance;
		}

		/// <summary>
		/// Starts from the whole calendar year of titleInstance.Year. A year outside DateTime's
		/// range, such as 0, makes the constructor throw, and the method then returns the open
		/// range MinValue..MaxValue.
		/// </summary>
		public DatePeriod BuildDatePeriod(TitleInstance titleInstance)
		{
			var firstDay = new DateTime();
			var lastDay = new DateTime();
			try
			{
				firstDay = new DateTime(titleInstance.Year, 1, 1);
				var nextYear = firstDay.AddYears(1);
				lastDay = nextYear.AddDays(-1);
			}
			catch (Exception)
			{
				return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
			}

			// Other-period instances and liquidation instances cover the whole year, whatever
			// their period.
			if (titleInstance.IsOtherPeriod)
				return new DatePeriod(firstDay, lastDay);
			if ((titleInstance.PeriodModifiers & PeriodModifiersEnum.LastPeriodForLikvidation) != 0)
				return new DatePeriod(firstDay, lastDay);

			// The switch compares the whole Period value, so a combination of period bits falls to
			// default and gets the open range.
			switch (titleInstance.Period)
			{
				case PeriodsEnum.Year:
					return new DatePeriod(firstDay, lastDay);
				// Quarter n ends on the day before month 3n+1 begins; for quarter 2 that is June
				// 30. Without Cumulative the start moves to April 1. With Cumulative the range
				// keeps January 1 as its start.
				case PeriodsEnum.Quarter:
					var nextQuarter = firstDay.AddMonths(titleInstance.PeriodNumber * 3);
					lastDay = nextQuarter.AddDays(-1);
					if (!titleInstance.IsCumulative)
						firstDay = firstDay.AddMonths((titleInstance.PeriodNumber - 1) * 3);
					return new DatePeriod(firstDay, lastDay);
				case PeriodsEnum.Month:
					var nextMonth = firstDay.AddMonths(titleInstance.PeriodNumber);
					lastDay = nextMonth.AddDays(-1);
					if (!titleInstance.IsCumulative)
						firstDay = firstDay.AddMonths(titleInstance.PeriodNumber - 1);
					return new DatePeriod(firstDay, lastDay);
				case PeriodsEnum.Halfyear:
					var nextHalfYear = firstDay.AddMonths(titleInstance.PeriodNumber * 6);
					lastDay = nextHalfYear.AddDays(-1);
					if (!titleInstance.IsCumulative)
						firstDay = firstDay.AddMonths((titleInstance.PeriodNumber - 1) * 6);
					return new DatePeriod(firstDay, lastDay);
				// Decade n starts on day 10(n-1)+1 and spans 10 days, clipped to December 31. For
				// example, decade 37 starts on day 361 and would cross into the next year, so its
				// end becomes December 31.
				case PeriodsEnum.Decade:
					firstDay = FirstDateOfDecade(titleInstance.Year, titleInstance.PeriodNumber);
					lastDay = firstDay.AddDays(10 - 1);
					if (lastDay.Year > firstDay.Year)
						lastDay = new DateTime(firstDay.Year, 12, 31);
					return new DatePeriod(firstDay, lastDay);
				// The week runs from its ISO Monday through Sunday.
				case PeriodsEnum.Week:
					firstDay = FirstDateOfWeekIso8601(titleInstance.Year, titleInstance.PeriodNumber);
					lastDay = firstDay.AddDays(7 - 1);
					return new DatePeriod(firstDay, lastDay);
				default:
					return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
			}
		}

		/// <summary>
		/// Fills a PeriodsInstance from one source, chosen in priority order. The act date is used
		/// for forms classified by date. Custom begin and end are used for forms that allow every
		/// OtherPeriods bit. Otherwise the year plus the period value is used, but only when the
		/// year is 1..9998. If no branch applies, both bounds stay MinValue.
		/// </summary>
		public PeriodsInstance InitPeriodsDate(int gfv, string year, string period, string date, string customPeriodBegin, string customPeriodEnd)
		{
			var pi = new PeriodsInstance();
			pi.PeriodBegin = pi.PeriodEnd = DateTime.MinValue;

			int y;
			int.TryParse(year, out y);

			// Парсинг подошедшего указателя периода
			int periodCode;
			int.TryParse(period, out periodCode);
			pi.PeriodCode = periodCode;
			// A null period is recorded as "0". An empty period is kept as it is.
			pi.PeriodCodeString = period ?? "0";

			DateTime actDate;
			DateParser.TryParse(date, out actDate);

			TitleDescription td = formatProperties.GetTitleDescription(gfv);
			if (td.IsOnDate && actDate != DateTime.MinValue)
			{
				// Если форму нужно по дате сдачи классифицировать, то приоритет у этого
				var actDateRange = BuildDatePeriod(gfv, actDate);
				pi.PeriodBegin = actDateRange.Begin;
				pi.PeriodEnd = actDateRange.End;
				pi.DateYear = actDate.Year.ToString();
			}
			else if ((td.Period & PeriodsEnum.OtherPeriods) == PeriodsEnum.OtherPeriods)
			{
				// Или указанному периоду
				DateTime actOpStart;
				// An end that cannot be parsed becomes MaxValue, which leaves the range open at
				// the top.
				DateParser.TryParse(customPeriodBegin, out actOpStart);
				DateTime actOpFinish;
				if (!DateParser.TryParse(customPeriodEnd, out actOpFinish))
					actOpFinish = DateTime.MaxValue;

				pi.PeriodBegin = actOpStart;
				pi.PeriodEnd = actOpFinish;
			}
			else if (y < 9999 && y > 0)
			{
				var periodRange = BuildDatePeriod(gfv, y, period);

				// When no period is given, FNS forms get code 34 and FSS forms get -1. If both
				// checks pass, the FSS value wins because it is assigned last.
				if (string.IsNullOrEmpty(period))
				{
					// Если период определяется типом формы, то указываем его
					if (classificationTrash.IsFNSForm(gfv))
					{
						pi.PeriodCode = 34;
						pi.PeriodCodeString = "34";
					}
					if (classificationTrash.IsFssForm(gfv))
					{
						pi.PeriodCode = -1;
						pi.PeriodCodeString = "-1";
					}
				}
				pi.PeriodBegin = periodRange.Begin;
				pi.PeriodEnd = periodRange.End;
			}

			return pi;
		}

		public DatePeriod BuildDatePeriod(int gfv, int year, int periodValue)
		{
			return BuildDatePeriod(gfv, year, periodValue.ToString());
		}

		/// <summary>
		/// Maps the form-specific period value to a code through form properties. The exact code
		/// "0-0-0" means no period: yearly forms get their whole year and all other forms get the
		/// open range. Any other code is parsed into a TitleInstance, and ParsePeriodsString throws
		/// InvalidOperationException if the code cannot be parsed.
		/// </summary>
		public DatePeriod BuildDatePeriod(int gfv, int year, string periodValue)
		{
			var code = formatProperties.GetCodeForPropertyValue(gfv, PropertyEnum.Period, periodValue);
			if (code == "0-0-0")
			{
				DateTime firstDay;
				DateTime lastDay;
				try
				{
					firstDay = new DateTime(year, 1, 1);
					var nextYear = firstDay.AddYears(1);
					lastDay = nextYear.AddDays(-1);
				}
				catch (Exception)
				{
					return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
				}

				var td = formatProperties.GetTitleDescription(gfv);
				if (td.IsYearly)
					return new DatePeriod(firstDay, lastDay);
				return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
			}

			var titleInstance = new TitleInstance { Year = year };
			PeriodParser.ParsePeriodsString(code, out titleInstance.Period, out titleInstance.PeriodModifiers, out titleInstance.PeriodNumber);

			return BuildDatePeriod(titleInstance);
		}

		/// <summary>
		/// Builds the range around an act date, but only for forms classified by date; other forms
		/// get the open range. The form's Date property value sets the granularity as a bit string,
		/// and an empty value means a single day. For example, a date in month 8 with Quarter gives
		/// quart 3, so the range starts in month 7 and ends on September 30.
		/// </summary>
		public DatePeriod BuildDatePeriod(int gfv, DateTime dateTime)
		{
			var td = formatProperties.GetTitleDescription(gfv);
			var firstDay = DateTime.MinValue;
			var lastDay = DateTime.MaxValue;
			if (!td.IsOnDate)
				return new DatePeriod(firstDay, lastDay);

			var rawPeriod = formatProperties.GetValueForPropertyCode(gfv, PropertyEnum.Date, String.Empty);
			var parsedPeriod = string.IsNullOrEmpty(rawPeriod) ? PeriodsEnum.Date : EnumParser.ParseEnumFromBitsString<PeriodsEnum>(rawPeriod, "Not able to parse periods from string '{0}'");

			switch (parsedPeriod)
			{
				case PeriodsEnum.Month:
					firstDay = new DateTime(dateTime.Year, dateTime.Month, 1);
					lastDay = firstDay.AddMonths(1).AddDays(-1);
					break;
				case PeriodsEnum.Quarter:
					var quart = (dateTime.Month - 1) / 3 + 1;
					firstDay = new DateTime(dateTime.Year, quart * 3 - 2, 1);
					lastDay = firstDay.AddMonths(3).AddDays(-1);
					break;
				case PeriodsEnum.Halfyear:
					var halfyear = dateTime.Month >= 7 ? 7 : 1;
					firstDay = new DateTime(dateTime.Year, halfyear, 1);
					lastDay = firstDay.AddMonths(6).AddDays(-1);
					break;
				case PeriodsEnum.Year:
					firstDay = new DateTime(dateTime.Year, 1, 1);
					lastDay = firstDay.AddYears(1).AddDays(-1);
					break;
				// Year|Quarter and any unlisted value keep the open range MinValue..MaxValue.
				case PeriodsEnum.Year | PeriodsEnum.Quarter:
					break;
				case PeriodsEnum.Date:
					firstDay = lastDay = dateTime;
					break;
				default:
					break;
			}

			return new DatePeriod(firstDay, lastDay);
		}

		/// <summary>
		/// This member and the next four forward to EnumParser with the same arguments.
		/// </summary>
		public T ParseEnumFromBitsString<T>(string code, string exceptionMessage = null, bool checkSingle = false)
		{
			return EnumParser.ParseEnumFromBitsString<T>(code, exceptionMessage, checkSingle);
		}

		public bool TryParseEnumFromBitsString<T>(string code, out T value, bool checkSingle = false)
		{
			return EnumParser.TryParseEnumFromBitsString<T>(code, out value, checkSingle);
		}

		public bool TryParseEnum<T>(string code, out T value, int numBase = 10, bool checkSingle = false)
		{
			return EnumParser.TryParseEnum<T>(code, out value, numBase, checkSingle);
		}

		public bool TryParseEnum<T>(int code, out T value, bool checkSingle = false)
		{
			return EnumParser.TryParseEnum<T>(code, out value, checkSingle);
		}

		public T InverseEnumNS<T>(T value)
		{
			return EnumParser.InverseEnumNS<T>(value);
		}

		/// <summary>
		/// Returns true when the period bit parsed from the value's code is among the form's
		/// allowed periods. Cumulative forms also accept Year. A code that cannot be parsed throws
		/// InvalidOperationException.
		/// </summary>
		public bool CheckPeriod(int gfv, string period)
		{
			var td = formatProperties.GetTitleDescription(gfv);
			var tiPeriodCode = formatProperties.GetCodeForPropertyValue(gfv, PropertyEnum.Period, period);
			PeriodsEnum tiPeriod;
			PeriodModifiersEnum modifier;
			int periodNumber;
			ParsePeriodsString(tiPeriodCode, out tiPeriod, out modifier, out periodNumber);

			return ((td.IsCumulative ? (td.Period | PeriodsEnum.Year) : td.Period) & tiPeriod) != 0;
		}

		/// <summary>
		/// Returns true when the parsed code carries any one of Reorganization,
		/// LastPeriodForLikvidation or IntermidiateOrFinal.
		/// </summary>
		public bool IsLiquidation(int gfv, string period)
		{
			var tiPeriodCode = formatProperties.GetCodeForPropertyValue(gfv, PropertyEnum.Period, period);
			PeriodModifiersEnum modifier;
			PeriodsEnum tiPeriod;
			int periodNumber;
			this.ParsePeriodsString(tiPeriodCode, out tiPeriod, out modifier, out periodNumber);

			return (modifier & PeriodModifiersEnum.Reorganization) != 0 ||
				   (modifier & PeriodModifiersEnum.LastPeriodForLikvidation) != 0 ||
				   (modifier & PeriodModifiersEnum.IntermidiateOrFinal) != 0;
		}

		public const PeriodModifiersEnum PersistentPeriodModifiers = PeriodModifiersEnum.Cumulative;
		public const FormModifiersEnum PersistentFormModifiers = FormModifiersEnum.Corrections;
		/// <summary>
		/// The three tables are parallel: entry i of the set table and of the reset table belongs
		/// to detecting entry i. All three must keep the same length and order. Only the fifth set
		/// entry adds anything, which is Year.
		/// </summary>
		private static readonly List<TitleNormalizeInfo> abuseSetFlags = new List<TitleNormalizeInfo>()
		{
			new TitleNormalizeInfo(),
			new TitleNormalizeInfo(),
			new TitleNormalizeInfo(),
			new TitleNormalizeInfo(),
			new TitleNormalizeInfo {Period = PeriodsEnum.Year},
			new TitleNormalizeInfo(),
			new TitleNormalizeInfo(),
		};

		private readonly List<TitleNormalizeInfo> abuseDetectingFlags = new List<TitleNormalizeInfo>()
		{
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.LastPeriodForLikvidation},
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.IntermidiateOrFinal},
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.Reorganization},
			new TitleNormalizeInfo {Period = PeriodsEnum.Quarter, PeriodModifiers = PeriodModifiersEnum.Cumulative, PeriodNumberRestrictions = new List<int> {1}},
			new TitleNormalizeInfo {Period = PeriodsEnum.Quarter, PeriodModifiers = PeriodModifiersEnum.Cumulative, PeriodNumberRestrictions = new List<int> {4}},
			new TitleNormalizeInfo {Period = PeriodsEnum.Month},
			new TitleNormalizeInfo {Period = PeriodsEnum.Date}
		};

		/// <summary>
		/// A non-null PeriodNumberRestrictions in a reset entry also overwrites PeriodNumber with
		/// its first element. That is how the fifth entry sets the number to 0.
		/// </summary>
		private readonly List<TitleNormalizeInfo> abuseResetFlags = new List<TitleNormalizeInfo>()
		{
			new TitleNormalizeInfo {Period = PeriodsEnum.AllPeriods, PeriodModifiers = EnumParser.InverseEnum(PeriodModifiersEnum.LastPeriodForLikvidation)},
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.Reorganization},
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.Partnership},
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.Cumulative},
			new TitleNormalizeInfo {Period = PeriodsEnum.Quarter, PeriodModifiers = PeriodModifiersEnum.Cumulative, PeriodNumberRestrictions = new List<int> {0}},
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.Partnership},
			new TitleNormalizeInfo {PeriodModifiers = PeriodModifiersEnum.Cumulative},
		};

		private readonly Trash.ClassificationTrash classificationTrash;
		private readonly IFormatProperties formatProperties;

		/// <summary>
		/// Matches when every flag of titleFlags is present in the instance and each non-null
		/// restriction list contains the instance's value. A null list means no restriction. For
		/// example, Quarter|Cumulative with {1} matches a cumulative quarter 1 but not a cumulative
		/// quarter 2.
		/// </summary>
		private bool FlagsMatch(
			TitleInstance titleInstance,
			TitleNormalizeInfo titleFlags)
		{
			if ((titleInstance.Period & titleFlags.Period) == titleFlags.Period &&
				(titleInstance.PeriodModifiers & titleFlags.PeriodModifiers) == titleFlags.PeriodModifiers &&
				(titleInstance.FormModifiers & titleFlags.FormModifiers) == titleFlags.FormModifiers)
			{
				if (titleFlags.PeriodNumberRestrictions == null || titleFlags.PeriodNumberRestrictions.Contains(titleInstance.PeriodNumber))
					if (titleFlags.CorrectionNumberRestrictions == null || titleFlags.CorrectionNumberRestrictions.Contains(titleInstance.CorrectionNumber))
						if (titleFlags.YearRestrictions == null || titleFlags.YearRestrictions.Contains(titleInstance.Year))
							return true;
			}

			return false;
		}

		/// <summary>
		/// Clears the listed flags (reset) or adds them. In both modes it then overwrites each
		/// number whose restriction list is non-null with that list's first element, or with 0 when
		/// the list is empty.
		/// </summary>
		private TitleInstance ApplyFlags(TitleInstance titleInstance, TitleNormalizeInfo titleFlags, bool reset = false)
		{
			var normalizedInstance = titleInstance;

			if (reset)
			{
				normalizedInstance.Period &= EnumParser.InverseEnum(titleFlags.Period);
				normalizedInstance.PeriodModifiers &= EnumParser.InverseEnum(titleFlags.PeriodModifiers);
				normalizedInstance.FormModifiers &= EnumParser.InverseEnum(titleFlags.FormModifiers);
			}
			else
			{
				normalizedInstance.Period |= titleFlags.Period;
				normalizedInstance.PeriodModifiers |= titleFlags.PeriodModifiers;
				normalizedInstance.FormModifiers |= titleFlags.FormModifiers;
			}

			if (titleFlags.PeriodNumberRestrictions != null)
				normalizedInstance.PeriodNumber = titleFlags.PeriodNumberRestrictions.Count > 0 ? titleFlags.PeriodNumberRestrictions[0] : 0;
			if (titleFlags.CorrectionNumberRestrictions != null)
				normalizedInstance.CorrectionNumber = titleFlags.CorrectionNumberRestrictions.Count > 0 ? titleFlags.CorrectionNumberRestrictions[0] : 0;
			if (titleFlags.YearRestrictions != null)
				normalizedInstance.Year = titleFlags.YearRestrictions.Count > 0 ? titleFlags.YearRestrictions[0] : 0;

			return normalizedInstance;
		}

		/// <summary>
		/// daysOffset finds the Thursday in the Sunday-started week of January 1. When January 1 is
		/// a Friday or Saturday, that Thursday lies in the previous year and its week number is
		/// above 1, so no decrement is done and week 1 begins on the following Monday. Stepping
		/// back 3 days moves from Thursday to Monday.
		/// </summary>
		private static DateTime FirstDateOfWeekIso8601(int year, int weekOfYear)
		{
			var jan1 = new DateTime(year, 1, 1);
			var daysOffset = DayOfWeek.Thursday - jan1.DayOfWeek;
			// Используем Thursday, как указано в ISO 8601
			var firstThursday = jan1.AddDays(daysOffset);
			var cal = CultureInfo.InvariantCulture.Calendar;
			var firstWeek = cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
			var weekNum = weekOfYear;
			if (firstWeek <= 1)
				--weekNum;
			return firstThursday.AddDays(weekNum * 7).AddDays(-3);
		}

		private static DateTime FirstDateOfDecade(int year, int decadeOfYear)
		{
			var firstDay = new DateTime(year, 1, 1);
			return firstDay.AddDays((decadeOfYear - 1) * 10);
		}

		/// <summary>
		/// Trims each dash-separated part and strips its leading zeros, so a "0" part becomes
		/// empty. For example, "0-0-0" gives "--". A null code throws.
		/// </summary>
		public static string NormalizeCode(string code)
		{
			var codes = new List<string>(code.Split('-')).ConvertAll(c => c.Trim().TrimStart('0'));
			return string.Join("-", codes.ToArray());
		}
	}
}
