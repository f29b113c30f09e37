/*
 * Builds Russian human-readable descriptions of reporting periods for forms, from a period code, a
 * date, a date range or a statistics time code. Each public overload turns its input into a
 * TitleInstance, GetPeriodType maps that instance to a template name, GetDescription finds the
 * template in a descriptions set through FormatProperties, and FillTemplate substitutes the
 * placeholders. An empty string from that chain means no usable template, and the public overloads
 * then fall back to fixed "period not defined" texts. The regexes are instance fields reused by
 * every call.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
using Kontur.FormsClassification.Core;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class DescriptionPeriodHelper : IDescriptionPeriodHelper
    {
        /// <summary>
        /// Key of the form property whose value names the descriptions set used by the gfv-based
        /// GetDescription.
        /// </summary>
        private const string descriptionBindingName = "descriptions-set";
        /// <summary>
        /// Name of the custom data section that holds the description templates; both
        /// GetDescription overloads search it.
        /// </summary>
        private const string descriptionsDataName = "descriptions";
        private readonly IClassification classification;
        private readonly FormatProperties formatProperties;
        private readonly IPeriodCodesHelper periodCodesHelper;
        /// <summary>
        /// Matches any {placeholder} still present; FillTemplate uses it to reject a result whose
        /// placeholders were not all filled.
        /// </summary>
        private readonly Regex argumentsDescriptionRegex = new Regex(@"\{(.*?)\}");
        /// <summary>
        /// Matches a bracketed optional part of a template, whose text is dropped when its own
        /// placeholders cannot be filled.
        /// </summary>
        private readonly Regex optionalDescriptionRegex = new Regex(@"\[(.*)\]");

        public DescriptionPeriodHelper(FormatProperties formatProperties, IClassification classification, IPeriodCodesHelper periodCodesHelper)
        {
            this.formatProperties = formatProperties;
            this.classification = classification;
            this.periodCodesHelper = periodCodesHelper;
        }

        /// <summary>
        /// Describes a period code for a form and year, where a year of 0 means unknown. With year
        /// 0, a code that fails CheckPeriod gives the undefined text at once, and a template result
        /// gets a trailing unknown-year note. Without any template the fallback is the undefined
        /// text plus the year, e.g. "период не определен 2020".
        /// </summary>
        public string GetPeriodDescription(int gfv, int year, string period)
        {
            if (year == 0 && !periodCodesHelper.CheckPeriod(gfv, period))
                return "период не определен";

            string description;
            if (formatProperties.TryGetUserFriendlyDescriptionForPropertyValue(
                gfv, PropertyEnum.Period, period, out description))
            {
                var lastYear = year == 0 ? "год не определен" : $"{year}";

                // The word "год" goes after the number, so it gives "2020 год", while another
                // description such as "1 квартал" gives "1 квартал 2020".
                return description == "год" ? lastYear + " " + description : description + " " + lastYear;
            }

            // No user-friendly text exists, so the period value is converted to its code and the
            // description is built from the template set.
            var code = formatProperties.GetCodeForPropertyValue(gfv, PropertyEnum.Period, period);
            var titleInstance = GetTitleInstance(gfv, year, code);
            var periodDescription = GetDescription(gfv, titleInstance);
            if (!string.IsNullOrEmpty(periodDescription))
                return periodDescription + (year == 0 ? ", год не определен" : "");

            return "период не определен" + (year == 0 ? "" : $" {year}");
        }

        /// <summary>
        /// Describes the period containing a date, with the form's Date property deciding the
        /// period kind; gives an empty string when no template fits.
        /// </summary>
        public string GetPeriodDescription(int gfv, DateTime date)
        {
            var titleInstance = GetTitleInstance(gfv, date);
            return GetDescription(gfv, titleInstance);
        }

        public string GetPeriodDescription(int gfv, string period)
        {
            // A year of 0 is the main overload's marker for an unknown year.
            return GetPeriodDescription(gfv, 0, period);
        }

        /// <summary>
        /// Describes an arbitrary date range, only for forms whose title description allows
        /// OtherPeriods. The branch is entered whenever the begin date parses; an end date that
        /// does not parse becomes DateTime.MaxValue, giving an open-ended range. A begin date that
        /// fails to parse, a begin after the end, or an empty template result all give the
        /// undefined text.
        /// </summary>
        public string GetPeriodDescription(int gfv, string periodBegin, string periodEnd)
        {
            var isBeginDateValid = DateParser.TryParse(periodBegin, out var dateBegin);
            var isEndDateValid = DateParser.TryParse(periodEnd, out var dateEnd);

            if ((isBeginDateValid && isEndDateValid) || isBeginDateValid)
            {
                var titleDescription = formatProperties.GetTitleDescription(gfv);
                if ((titleDescription.Period & PeriodsEnum.OtherPeriods) == PeriodsEnum.OtherPeriods)
                {
                    if (!isEndDateValid)
                        dateEnd = DateTime.MaxValue;

                    if (dateBegin > dateEnd)
                        return "период не определен";

                    // Only Period is set, so GetPeriodType returns "other" and FillTemplate takes
                    // the dates from the DatePeriod argument.
                    var titleInstance = new TitleInstance { Period = titleDescription.Period };
                    var periodDescription = GetDescription(
                        gfv, titleInstance, new DatePeriod(dateBegin, dateEnd));

                    return string.IsNullOrEmpty(periodDescription)
                        ? "период не определен"
                        : periodDescription;
                }
            }

            return "период не определен";
        }

        /// <summary>
        /// Describes a statistics time code, with isCumulative choosing the cumulative conversion
        /// set. A user-friendly description is returned with the year appended, the code "0-0-0"
        /// gives the unknown-period text, and any other code goes through the "stat" templates.
        /// </summary>
        public string GetPeriodDescriptionByStimeCode(string year, string period, bool isCumulative = false)
        {
            var setName = isCumulative ? "stat_cumulative_s_time" : "stat_s_time";
            formatProperties.FormatPropertiesContainer.Conversions.TryGetUserFriendlyDescriptionForPropertyValue(
                setName,
                PropertyEnum.Period,
                period,
                out var description);

            if (description != string.Empty)
                return ConcatDescriptionAndYear(description, year);

            var code = formatProperties.GetCodeForPropertyValue(setName, PropertyEnum.Period, period);

            if (code == "0-0-0")
            {
                if (!string.IsNullOrEmpty(year))
                    return "неизвестный период, " + year + " год";
                return "неизвестный период";
            }

            // A year that does not parse becomes 0, which FillTemplate treats as no year, so a
            // template needing {year} comes out empty.
            int.TryParse(year, out var intYear);
            var titleInstance = GetTitleInstance(code, intYear);

            return GetDescription("stat", titleInstance);
        }

        /// <summary>
        /// Finds the template through the form's descriptions-set property. A missing period type,
        /// set item or template attribute each end in an empty string.
        /// </summary>
        private string GetDescription(int gfv, TitleInstance titleInstance, DatePeriod datePeriod = null)
        {
            var periodName = GetPeriodType(titleInstance);
            if (periodName == null)
                return string.Empty;

            var setName = classification.GetForm(gfv).Properties[descriptionBindingName];
            var setItem = formatProperties.GetCustomSetItem(
                descriptionsDataName,
                setName,
                periodName,
                MatchDescriptionTemplate);
            if (setItem == null) return string.Empty;

            var template = setItem.Attributes.TryGetValue("template", out var customTemplate)
                ? customTemplate
                : string.Empty;

            return FillTemplate(template, titleInstance, datePeriod);
        }

        /// <summary>
        /// Same lookup as the gfv overload but with an explicit set name and no date range; used
        /// for statistics time codes.
        /// </summary>
        private string GetDescription(string setName, TitleInstance titleInstance)
        {
            var periodName = GetPeriodType(titleInstance);
            if (periodName == null)
                return string.Empty;

            var setItem = formatProperties.GetCustomSetItem(
                descriptionsDataName,
                setName,
                periodName,
                MatchDescriptionTemplate);
            if (setItem == null) return string.Empty;

            var template = setItem.Attributes.TryGetValue("template", out var customTemplate)
                ? customTemplate
                : string.Empty;

            return FillTemplate(template, titleInstance);
        }

        /// <summary>
        /// Fills placeholders according to the period kind in titleInstance. Each bracketed
        /// optional part is filled recursively first and replaced by its result, so it disappears
        /// when its own placeholders stay unfilled. Any {..} left at the end makes the whole result
        /// empty. Example: "{quarter} квартал[ {year} года]" for quarter 2 with year 0 gives "II
        /// квартал".
        /// </summary>
        internal string FillTemplate(string template, TitleInstance titleInstance, DatePeriod datePeriod = null)
        {
            var optionalDescriptionMatch = optionalDescriptionRegex.Match(template);
            if (optionalDescriptionMatch.Success)
            {
                foreach (var optionalDescription in optionalDescriptionMatch.Captures.Cast<Capture>())
                {
                    template = template.Replace(optionalDescription.Value,
                        FillTemplate(optionalDescription.Value.Trim('[', ']'), titleInstance, datePeriod));
                }
            }

            var description = template;
            // Years of 0 and of 9999 or more are not substituted, which makes any template still
            // holding {year} come out empty.
            if (titleInstance.Year != 0 && titleInstance.Year < 9999)
                description = template.Replace("{year}", titleInstance.Year.ToString());

            if (titleInstance.IsQuarterly)
            {
                description = description.Replace("{quarter}", GetStringPeriod(titleInstance.PeriodNumber));
            }

            if (titleInstance.IsMonthly)
            {
                description = description.Replace("{month}", titleInstance.PeriodNumber.ToString());
                description = description.Replace("{monthName}", titleInstance.ToMonthString());
                description = description.Replace("{month1-month2}", titleInstance.ToCumulativeMonthString());
                description = description.Replace("{forCumulativeMonths}", titleInstance.ToForCumulativeMonthString());
            }

            if (titleInstance.IsDecadly)
            {
                description = description.Replace("{decade}", titleInstance.PeriodNumber.ToString());
                // Decade bounds come from the period codes helper and are written as dd.MM.yyyy.
                var datePeriod1 = periodCodesHelper.BuildDatePeriod(titleInstance);
                description = description.Replace("{startDecade}", datePeriod1.Begin.ToString("dd.MM.yyyy"));
                description = description.Replace("{endDecade}", datePeriod1.End.ToString("dd.MM.yyyy"));
            }

            if (titleInstance.IsWeekly)
            {
                description = description.Replace("{week}", titleInstance.PeriodNumber.ToString());
                // Week bounds come from the period codes helper, in the same dd.MM.yyyy form as
                // decades.
                var datePeriod1 = periodCodesHelper.BuildDatePeriod(titleInstance);
                description = description.Replace("{startWeek}", datePeriod1.Begin.ToString("dd.MM.yyyy"));
                description = description.Replace("{endWeek}", datePeriod1.End.ToString("dd.MM.yyyy"));
            }

            if (titleInstance.IsOnDate)
            {
                description = description.Replace("{date}", titleInstance.Date.ToString("dd.MM.yyyy"));
            }

            if (titleInstance.IsHalfyear)
            {
                description = description.Replace("{numberOfHalfyear}", titleInstance.PeriodNumber.ToString());
            }

            // Date range placeholders are filled only when a range is passed, which only the
            // date-range overload does.
            if (titleInstance.IsOtherPeriod && datePeriod != null)
            {
                description = description.Replace("{beginDate}", datePeriod.Begin.ToString("dd.MM.yyyy"));

                // When End equals the date part of DateTime.MaxValue, {endDate} stays unfilled, so
                // a template holding it outside brackets yields an empty result and one holding it
                // inside brackets loses just that part.
                if (datePeriod.End != DateTime.MaxValue.Date)
                {
                    description = description.Replace("{endDate}", datePeriod.End.ToString("dd.MM.yyyy"));
                }
            }

            return argumentsDescriptionRegex.Match(description).Captures.Count != 0
                ? string.Empty
                : description;
        }

        /// <summary>
        /// Roman numeral for quarters 1 to 4; any other number gives an empty string.
        /// </summary>
        private string GetStringPeriod(int periodNumber)
        {
            switch (periodNumber)
            {
                case 1:
                    return "I";
                case 2:
                    return "II";
                case 3:
                    return "III";
                case 4:
                    return "IV";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps a title instance to a template name, and the order of the checks decides which flag
        /// wins when several are set. Cumulative quarters map to year-to-date names: quarter 2 to
        /// "halfyear", 3 to "ninemonth", 4 to "year". The liquidation modifier is checked only when
        /// no period kind matched, and null means no template applies.
        /// </summary>
        private string GetPeriodType(TitleInstance titleInstance)
        {
            if (titleInstance.IsOtherPeriod)
                return "other";

            if (titleInstance.IsYearly)
                return "year";

            if (titleInstance.IsHalfyear)
                return "numberOfHalfyear";

            if (titleInstance.IsQuarterly)
            {
                if ((titleInstance.PeriodModifiers & PeriodModifiersEnum.Cumulative) ==
                    PeriodModifiersEnum.Cumulative &&
                    titleInstance.PeriodNumber == 4)
                    return "year";
                if ((titleInstance.PeriodModifiers & PeriodModifiersEnum.Cumulative) ==
                    PeriodModifiersEnum.Cumulative &&
                    titleInstance.PeriodNumber == 3)
                    return "ninemonth";
                if ((titleInstance.PeriodModifiers & PeriodModifiersEnum.Cumulative) ==
                    PeriodModifiersEnum.Cumulative &&
                    titleInstance.PeriodNumber == 2)
                    return "halfyear";
                return "quarter";
            }

            if (titleInstance.IsMonthly)
            {
                if ((titleInstance.PeriodModifiers & PeriodModifiersEnum.Cumulative) ==
                    PeriodModifiersEnum.Cumulative)
                    return "monthlyAndCumulative";
                return "month";
            }

            if (titleInstance.IsDecadly)
                return "decade";

            if (titleInstance.IsWeekly)
                return "week";

            if (titleInstance.IsOnDate)
                return "date";

            if ((titleInstance.PeriodModifiers & PeriodModifiersEnum.LastPeriodForLikvidation) ==
                PeriodModifiersEnum.LastPeriodForLikvidation)
                return "lastPeriod";

            return null;
        }

        /// <summary>
        /// Picks the first set item whose name attribute equals the period name; a null list gives
        /// null.
        /// </summary>
        private SetItem MatchDescriptionTemplate(List<SetItem> setItems, string periodName)
        {
            if (setItems == null)
                return null;
            return setItems.FirstOrDefault(s => s.Attributes["name"] == periodName);
        }

        /// <summary>
        /// Parses a period code into a title instance. For the code "0-0-0" on a form whose title
        /// description is yearly, the period is forced to Year so the "year" template is used.
        /// </summary>
        private TitleInstance GetTitleInstance(int gfv, int year, string periodCode)
        {
            var titleInstance = new TitleInstance { Year = year };
            PeriodParser.ParsePeriodsString(periodCode, out titleInstance.Period, out titleInstance.PeriodModifiers,
                out titleInstance.PeriodNumber);
            if (periodCode == "0-0-0")
            {
                if (formatProperties.GetTitleDescription(gfv).IsYearly)
                    titleInstance.Period = PeriodsEnum.Year;
            }

            return titleInstance;
        }

        /// <summary>
        /// The period kind comes from the form's Date property, or is Date when that property is
        /// empty. PeriodNumber is derived only when the kind is exactly Month or Quarter, e.g.
        /// August gives month 8 or quarter (8 - 1) / 3 + 1 = 3.
        /// </summary>
        private TitleInstance GetTitleInstance(int gfv, DateTime date)
        {
            var periods = formatProperties.GetValueForPropertyCode(gfv, PropertyEnum.Date, string.Empty);
            var titlePeriods = string.IsNullOrEmpty(periods)
                ? PeriodsEnum.Date
                : EnumParser.ParseEnumFromBitsString<PeriodsEnum>(
                    periods, "Not able to parse periods from string '{0}'", false);
            var periodNumber = 0;
            if (titlePeriods == PeriodsEnum.Month)
            {
                periodNumber = date.Month;
            }

            if (titlePeriods == PeriodsEnum.Quarter)
            {
                periodNumber = (date.Month - 1) / 3 + 1;
            }

            return new TitleInstance
            {
                Date = date,
                Period = titlePeriods,
                Year = date.Year,
                PeriodNumber = periodNumber
            };
        }

        /// <summary>
        /// Parses a period code with no form-specific adjustment; year defaults to 0, meaning no
        /// year.
        /// </summary>
        private TitleInstance GetTitleInstance(string periodCode, int year = 0)
        {
            var titleInstance = new TitleInstance { Year = year };
            PeriodParser.ParsePeriodsString(periodCode, out titleInstance.Period, out titleInstance.PeriodModifiers,
                out titleInstance.PeriodNumber);

            return titleInstance;
        }

        /// <summary>
        /// Appends the year as ", 2021 год"; a null or empty year leaves the description unchanged.
        /// </summary>
        private static string ConcatDescriptionAndYear(string description, string year = "")
        {
            return !string.IsNullOrEmpty(year) ? $"{description}, {year} год" : description;
        }
    }
}
