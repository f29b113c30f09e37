/*
 * Builds a StatDocument from a flat property collection and copies every key not on BlackList into
 * the extra properties. A null shortFormName, or the abstractStatGfv form id, resets gfv to 0.
 * That zero then decides which fields are filled: the form names become null and OKPO comes from
 * UniversalOkpo instead of OKPO.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Kontur.FormsClassification.Core;

using TelnoVik.Formats.Fns.PropertiesGetters;
using TelnoVik.Formats.Helpers;

namespace TelnoVik.Formats.Stat
{
    public class FlashStatPropertiesGetter
    {
        private const int abstractStatGfv = 1200101;

        public static StatDocument GetDocument(
            int gfv,
            string formName,
            string shortFormName,
            NameValueCollection properties)
        {
            if (shortFormName == null || gfv == abstractStatGfv)
            {
                gfv = 0;
            }

            var isYearParsable = int.TryParse(properties["AccountingYear"], out var year);

            var additionalProperties = gfv > 0
                                           ? new List<PropEntry> {new PropEntry("Gfv", gfv.ToString())}
                                           : new List<PropEntry>();
            if (isYearParsable)
                additionalProperties.Add(new PropEntry("ReportingYear", year.ToString()));
            // BlackList holds keys that are already mapped to StatDocument fields or added above.
            // The match ignores case, so "FORMNAME" is dropped as well. Each remaining key and its
            // value go to AddIfNotNull.
            foreach (var key in properties.AllKeys.Except(BlackList, StringComparer.OrdinalIgnoreCase))
                additionalProperties.AddIfNotNull(key, properties[key]);

            // The bounds are DateTime tick counts, with a missing bound becoming tick 0. The
            // period exists only when AccountingYear parses.
            var period = isYearParsable
                             ? new DatePeriod(
                                 new DateTime(long.Parse(properties["AccountingPeriodBegin"] ?? "0")),
                                 new DateTime(long.Parse(properties["AccountingPeriodEnd"] ?? "0")))
                             : null;
            // A missing PeriodCode becomes 0, and a non-numeric one makes int.Parse throw.
            var periodCode = int.Parse(properties["PeriodCode"] ?? "0");
            // DocumentType is parsed by enum name, ignoring case. When it is missing, "unknown" is
            // parsed and yields StatDocumentType.Unknown. A value naming no member makes
            // Enum.Parse throw.
            var type = (StatDocumentType)Enum.Parse(typeof(StatDocumentType), properties["DocumentType"] ?? "unknown", true);
            return new StatDocument(
                gfv > 0 ? properties["FormName"] ?? formName : null,
                gfv > 0 ? shortFormName : null,
                periodCode,
                properties["PeriodCode"] ?? "0",
                period.GetValidOrNull(),
                properties["AccountingPeriod"],
                gfv > 0 ? properties["OKPO"] : properties["UniversalOkpo"],
                properties["OKUD"],
                properties["IDF"],
                properties["IDP"],
                type,
                properties["CorrectFileName"],
                additionalProperties,
                gfv);
        }

        /// <summary>
        /// Keys kept out of the extra properties. The list is a single shared instance used by
        /// every GetDocument call.
        /// </summary>
        public static List<string> BlackList = new List<string>
            {
                "additionalPropertiesNames",
                "PeriodCode",
                "IDP",
                "IDF",
                "AccountingYear",
                "OKUD",
                "AccountingPeriodBegin",
                "AccountingPeriodEnd",
                "AccountDescription",
                "AccountingPeriod",
                "AccountingPeriodCode",
                "TypeInf",
                "infType",
                "FormName",
                "PropertiesVersion",
                "DocumentType",
                "PayerName",
                "OKPO",
                "CorrectFileName",
                "UniversalOkpo",
                "ReportingYear",
                "formName",
                "shortFormName",
                "periodCode",
                "periodCodeString",
                "reportType",
                "periodDescription",
                "okpo",
                "okud",
                "idf",
                "idp",
                "fileName",
                "infType",
                "periodBegin",
                "periodEnd",
                "Gfv"
            };
    }
}
