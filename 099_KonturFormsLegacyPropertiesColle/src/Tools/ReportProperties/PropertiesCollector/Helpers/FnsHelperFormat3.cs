/*
 * Converts the identifier and reporting-period fields of one document format into a target file
 * name, INN/KPP pairs, a period label, a date range and an integer period code. The instance holds
 * gfv and a classification snapshot. BuildPeriodDescription and F3ConvertToReportingPeriod use
 * them to read the title's IsCumulative flag, which turns monthly labels into running month counts
 * and shifts monthly codes. InitPeriods ignores both fields and uses the snapshot and gfv passed
 * to it. No method stores anything, so calls can come in any order. Most unparseable input ends in
 * null outputs, empty text, DateTime.MinValue or the code 99.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Kontur.FormsClassification.Core;
using Kontur.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public class FnsHelperFormat3
    {
        /// <summary>
        /// Read only to look up the title description whose IsCumulative flag changes month labels
        /// and monthly codes; InitPeriods takes its own gfv argument instead.
        /// </summary>
        private readonly int gfv;

        /// <summary>
        /// Source of that title description for BuildPeriodDescription and
        /// F3ConvertToReportingPeriod.
        /// </summary>
        private readonly IClassificationSnapshot classificationSnapshot;

        public FnsHelperFormat3(int gfv, IClassificationSnapshot classificationSnapshot)
        {
            this.gfv = gfv;
            this.classificationSnapshot = classificationSnapshot;
        }

        /// <summary>
        /// Returns null unless senderInn, numberDoc, year and idpol are all non-empty; senderKpp
        /// may be missing. With INN 1234567890, KPP 123456789, idpol AB, year 2023 and number
        /// 00000042, the result is O1234567890_123456789_ABAB_23_00000042.txt, because the format
        /// writes idpol twice in a row.
        /// </summary>
        public string CreateCorrectFileName(string senderInn, string senderKpp, string numberDoc, string year, string idpol)
        {
            if (!string.IsNullOrEmpty(senderInn) && !string.IsNullOrEmpty(numberDoc) && !string.IsNullOrEmpty(year) && !string.IsNullOrEmpty(idpol))
            {
                // Only a four-character year is shortened, to its last two characters (2023 gives
                // 23); any other length leaves that slot of the name empty.
                string yy = year.Length == 4 ? year.Substring(2, 2) : "";
                string inn;
                // A ten-character INN is followed by an underscore and the KPP; any other length,
                // such as twelve digits, is used alone.
                if (senderInn.Length == 10)
                    inn = senderInn + "_" + senderKpp;
                else
                    inn = senderInn;
                return string.Format("O{0}_{1}{1}_{2}_{3}.txt", inn, idpol, yy, numberDoc);
            }
            return null;
        }

        /// <summary>
        /// Both outputs stay null when idFile is null or does not match as a whole.
        /// </summary>
        public void ParseIdFile(string idFile, out string senderInn, out string senderKpp)
        {
            senderInn = null;
            senderKpp = null;
            if (idFile == null)
                return;
            // The sender part is 21 characters: either ten digits, two asterisks and nine hex
            // digits, or twelve digits and nine asterisks. Exactly fourteen digits must follow it
            // to the end of the string.
            Match match = Regex.Match(idFile, @"^(?<senderId>\d{10}\*{2}[0-9A-Fa-f]{9}|\d{12}\*{9})(?<date>\d{14})$");
            if (match.Success)
            {
                string senderId = match.Groups["senderId"].Value;
                // Splitting at 12 gives either the ten digits plus the two asterisks or the full
                // twelve digits, and then the remaining nine characters.
                senderInn = senderId.Substring(0, 12);
                senderKpp = senderId.Substring(12, 9);
                // Trailing asterisks mark a ten-digit INN that carries a KPP. A twelve-digit INN
                // has only asterisks where the KPP would be, so senderKpp is cleared.
                if (senderInn.EndsWith("**"))
                {
                    senderInn = senderInn.Substring(0, 10);
                }
                else
                {
                    senderKpp = null;
                }
            }
        }

        /// <summary>
        /// Uses the same INN/KPP layout as ParseIdFile, except that the KPP must be decimal digits.
        /// The sender part is followed by four digits, which are skipped, and an eight-digit number
        /// that becomes numberDoc. On no match all three outputs stay null.
        /// </summary>
        public void ParseIdDoc(string идДок, out string numberDoc, out string payerInn, out string payerKpp)
        {
            payerInn = null;
            payerKpp = null;
            numberDoc = null;
            if (идДок != null)
            {
                Match match = Regex.Match(идДок, @"^(?<payerId>\d{10}\*{2}\d{9}|\d{12}\*{9})(\d{4})(?<numberDoc>\d{8})$");
                if (match.Success)
                {
                    numberDoc = match.Groups["numberDoc"].Value;
                    string payerId = match.Groups["payerId"].Value;
                    payerInn = payerId.Substring(0, 12);
                    payerKpp = payerId.Substring(12, 9);
                    if (payerInn.EndsWith("**"))
                    {
                        payerInn = payerInn.Substring(0, 10);
                    }
                    else
                    {
                        payerKpp = null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a period prefix and then the year; for example, year 2023, number 02 and kind 3
        /// give 'II кв. 2023'. The prefix needs both номерПериодОтч and призПериодОтч, while the
        /// year is appended on its own. Unlisted kinds or numbers add nothing, so the result can be
        /// empty.
        /// </summary>
        public string BuildPeriodDescription(string годПериодОтч, string номерПериодОтч, string призПериодОтч)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Read before any input check, so the snapshot lookup for gfv runs even when every
            // argument is null.
            bool isCumulative = this.classificationSnapshot.FormatProperties.GetTitleDescription(gfv).IsCumulative;
            // A failed parse leaves 0, which the month branch only uses if MonthsNames has that
            // key.
            int.TryParse(номерПериодОтч, out int periodNumber);
            if (номерПериодОтч != null && призПериодОтч != null)
            {
                switch (призПериодОтч)
                {
                    case "3":
                        // Quarter numbers must be the exact two-character strings 01 to 04; '1' or
                        // '05' adds no prefix.
                        switch (номерПериодОтч)
                        {
                            case "01":
                                stringBuilder.AppendFormat("I кв. ", Array.Empty<object>());
                                break;
                            case "02":
                                stringBuilder.AppendFormat("II кв. ", Array.Empty<object>());
                                break;
                            case "03":
                                stringBuilder.AppendFormat("III кв. ", Array.Empty<object>());
                                break;
                            case "04":
                                stringBuilder.AppendFormat("IV кв. ", Array.Empty<object>());
                                break;
                        }
                        break;
                    case "1":
                        // Gate for both monthly styles: a plain month name when the title is not
                        // cumulative, and a running count of months when it is.
                        if (Kontur.FormsClassification.FormatsProperties.Dictionaries.MonthsNames.ContainsKey(periodNumber))
                        {
                            if (!isCumulative)
                            {
                                stringBuilder.AppendFormat(Kontur.FormsClassification.FormatsProperties.Dictionaries.MonthsNames[periodNumber] + " ", Array.Empty<object>());
                            }
                            else
                            {
                                // The word form follows the count: 1 stays 'месяц', 2 to 4 add 'а'
                                // (3 gives '3 месяца '), and 5 to 12 add 'ев' (7 gives '7 месяцев
                                // ').
                                string e = "месяц";
                                if (periodNumber > 1 && periodNumber < 5)
                                {
                                    e += "а";
                                }
                                else if (periodNumber > 4 && periodNumber < 13)
                                {
                                    e += "ев";
                                }
                                stringBuilder.AppendFormat(periodNumber + " " + e + " ", Array.Empty<object>());
                            }
                        }
                        break;
                    case "2":
                        stringBuilder.AppendFormat("иное, ", Array.Empty<object>());
                        break;
                    case "6":
                        stringBuilder.AppendFormat("полугодие ", Array.Empty<object>());
                        break;
                    case "9":
                        stringBuilder.AppendFormat("9 месяцев ", Array.Empty<object>());
                        break;
                }
            }
            if (годПериодОтч != null)
            {
                // For kind 0 the year reads '2023 год'; for any other kind, including null, only
                // the bare year follows the prefix.
                stringBuilder.AppendFormat((призПериодОтч == "0") ? годПериодОтч + " год" : годПериодОтч, Array.Empty<object>());
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Sets begin and end to the first and last day of the reported period. Both are
        /// DateTime.MinValue when the year is not an integer from 1 to 9999, or when a given kind
        /// or number does not parse. Otherwise they start on 1 January of that year and stay there
        /// for kinds or numbers the switch does not cover.
        /// </summary>
        public void InitPeriods(IClassificationSnapshot nextClassificationSnapshot, int nextGfv, string годПериодОтч, string номерПериодОтч, string призПериодОтч, out DateTime begin, out DateTime end)
        {
            DateTime dateTime;
            end = (dateTime = DateTime.MinValue);
            begin = dateTime;
            if (!int.TryParse(годПериодОтч, out int year) || year > 9999 || year <= 0)
            {
                return;
            }
            end = (begin = new DateTime(year, 1, 1));
            // A null number counts as 1, so a kind alone is enough to enter the switch; an empty
            // number still skips it.
            if (номерПериодОтч == null)
            {
                номерПериодОтч = "1";
            }
            if (!string.IsNullOrEmpty(номерПериодОтч) && !string.IsNullOrEmpty(призПериодОтч))
            {
                // A parse failure resets both dates to DateTime.MinValue rather than leaving them
                // on 1 January.
                if (!int.TryParse(призПериодОтч, out int prizPeriodOtch) || !int.TryParse(номерПериодОтч, out int periodOtch))
                {
                    end = (begin = DateTime.MinValue);
                    return;
                }
                switch (prizPeriodOtch)
                {
                    // Adding the months to 1 January and stepping back one day gives the last day
                    // of the span: 2023-01-01 plus 9 months is 2023-10-01, so end is 2023-09-30.
                    case 9:
                        begin = new DateTime(year, 1, 1);
                        dateTime = begin.AddMonths(9);
                        end = dateTime.AddDays(-1.0);
                        return;
                    // These kinds keep begin and end on 1 January.
                    case 2:
                    case 4:
                    case 5:
                        return;
                    case 3:
                        if (periodOtch >= 1 && periodOtch <= 4)
                        {
                            // Quarter n starts in month 3n-2, so quarter 2 begins on 1 April and
                            // ends on 30 June. Numbers outside 1 to 4 leave both dates on 1
                            // January.
                            int quarterFirstMonth = 3 * periodOtch - 2;
                            begin = new DateTime(year, quarterFirstMonth, 1);
                            dateTime = begin.AddMonths(3);
                            end = dateTime.AddDays(-1.0);
                            return;
                        }
                        return;
                    // Kind 0 covers the whole year, ending on 31 December.
                    case 0:
                        begin = new DateTime(year, 1, 1);
                        dateTime = begin.AddMonths(12);
                        end = dateTime.AddDays(-1.0);
                        return;
                    case 1:
                        // A month number outside 1–12 leaves begin and end on 1 January, as for
                        // quarters.
                        if (periodOtch >= 1 && periodOtch <= 12)
                        {
                            begin = new DateTime(year, periodOtch, 1);
                            dateTime = begin.AddMonths(1);
                            end = dateTime.AddDays(-1.0);
                        }
                        return;
                    // Kind 6 covers January to June, ending on 30 June.
                    case 6:
                        begin = new DateTime(year, 1, 1);
                        dateTime = begin.AddMonths(6);
                        end = dateTime.AddDays(-1.0);
                        return;
                }
            }
            else if (nextClassificationSnapshot.TitleResolver.GetFormTitleDescription(nextGfv).IsYearly)
            {
                // Reached when the kind or number is empty and the title for nextGfv in
                // nextClassificationSnapshot is yearly. If the title is not yearly, both dates
                // stay on 1 January.
                begin = new DateTime(year, 1, 1);
                dateTime = begin.AddMonths(12);
                end = dateTime.AddDays(-1.0);
            }
        }

        /// <summary>
        /// A number that does not parse, including null, is treated as 1 before converting.
        /// </summary>
        public int F3ConvertToReportingPeriod(string призПериодОтч, string periodNumber)
        {
            if (!int.TryParse(periodNumber, out int nomerPeriod))
            {
                nomerPeriod = 1;
            }
            return F3ConvertToReportingPeriod(призПериодОтч, nomerPeriod);
        }

        /// <summary>
        /// Maps kind and number to one code. Kind 1 gives the month itself (1 to 12), or the month
        /// plus 34 when the title is cumulative (3 gives 37). Kind 3 gives 20 plus the quarter (2
        /// gives 22). Kinds 6, 9 and 0 give 31, 33 and 34 whatever the number. An unparseable or
        /// unlisted kind, or a number out of range, gives 99.
        /// </summary>
        public int F3ConvertToReportingPeriod(string призПериодОтч, int periodNumber)
        {
            // Fetched before the kind is parsed, so the snapshot lookup happens on every call.
            bool isCumulative = this.classificationSnapshot.FormatProperties.GetTitleDescription(gfv).IsCumulative;
            if (!int.TryParse(призПериодОтч, out int prizPeriodOtch))
            {
                return 99;
            }
            switch (prizPeriodOtch)
            {
                case 1:
                    {
                        if (isCumulative)
                        {
                            if (periodNumber > 0 && periodNumber < 13)
                            {
                                return periodNumber + 34;
                            }
                            return 99;
                        }
                        if (periodNumber > 0 && periodNumber < 13)
                        {
                            return periodNumber;
                        }
                        return 99;
                    }
                case 3:
                    {
                        if (periodNumber > 0 && periodNumber < 5)
                        {
                            return 20 + periodNumber;
                        }
                        return 99;
                    }
                case 6:
                    return 31;
                case 9:
                    return 33;
                case 0:
                    return 34;
                default:
                    return 99;
            }
        }

        /// <summary>
        /// Forwards both tick values and includeYear to PeriodHelper.PreparePeriod unchanged; this
        /// class adds no formatting of its own.
        /// </summary>
        public string PreparePeriod(long ticks1, long ticks2, bool includeYear = true)
        {
            return PeriodHelper.PreparePeriod(ticks1, ticks2, includeYear);
        }
    }
}
