/*
 * Builds a StatDocument from a flat name/value property collection instead of parsing the report,
 * always as StatDocumentType.Type1 and with no OKUD, IDF or IDP.
 */
using System;
using System.Collections.Generic;

using Kontur.FormsClassification.Core;

using TelnoVik.Formats.Helpers;

namespace TelnoVik.Formats.Stat
{
    public class FlashBuhStatPropertiesGetter
    {
        public static StatDocument GetDocument(
            int gfv,
            string formName,
            string shortFormName,
            System.Collections.Specialized.NameValueCollection properties)
        {
            var isYearParsable = int.TryParse(properties["AccountingYear"], out var year);
            // Gfv is added only for a positive gfv, and ReportingYear only when AccountingYear
            // parses as an integer.
            var additionalProperties = gfv > 0
                                           ? new List<PropEntry> {new PropEntry("Gfv", gfv.ToString())}
                                           : new List<PropEntry>();
            if (isYearParsable)
                additionalProperties.Add(new PropEntry("ReportingYear", year.ToString()));
            // The period bounds are read as DateTime tick counts, and a missing bound becomes tick
            // 0. The period is built only when the year parses; otherwise it stays null.
            var period = isYearParsable
                             ? new DatePeriod(
                                 new DateTime(long.Parse(properties["AccountingPeriodBegin"] ?? "0")),
                                 new DateTime(long.Parse(properties["AccountingPeriodEnd"] ?? "0")))
                             : null;
            // A missing PeriodCode becomes 0, but a non-numeric one makes int.Parse throw.
            var periodCode = int.Parse(properties["PeriodCode"] ?? "0");
            return new StatDocument(
                properties["FormName"] ?? formName,
                shortFormName,
                periodCode,
                properties["PeriodCode"],
                period.GetValidOrNull(),
                properties["AccountingPeriod"],
                properties["OKPO"],
                null,
                null,
                null,
                StatDocumentType.Type1,
                properties["CorrectFileName"],
                additionalProperties,
                gfv);
        }
    }
}
