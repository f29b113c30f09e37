/*
 * Extracts title-page properties from an XML report with an F4REPORT root, doing all the work in
 * the constructor. It adds the form id as an extra Gfv property when it is valid and an FSS form,
 * then rewinds and loads the stream and reads TITLE attributes by XPath in the root's namespace.
 * INN and OGRN are normalised, and the period dates, code and description come from the
 * classification helpers. Version-dependent attributes are read by comparing the form's
 * F4FORM_version with 0.6. A file name is built from the registration number, year and period code
 * and kept only if it matches the expected pattern.
 */
using Periodicity = Kontur.FormsClassification.FormatsProperties.PeriodsEnum;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using TelnoVik.LIT.DOM.Helpers;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Tools;

namespace TelnoVik.Formats.Fss
{
    public class FssPropertiesGetter
    {
        /// <summary>
        /// Uses the form's Id as the gfv.
        /// </summary>
        public FssPropertiesGetter(IClassificationProvider classificationProvider, Form form, Stream content) : this(classificationProvider, form.Id, content)
        {
        }

        public FssPropertiesGetter(IClassificationProvider classificationProvider, int gfv, Stream content)
        {
            var additionalProperties = new List<PropEntry>();
            AdditionalProperties = additionalProperties;

            var snapshot = classificationProvider.Snapshot;

            // Added before the document is loaded, so the Gfv property is present even when there
            // is no root element.
            if (!IdHelperCore.IncorrectGFV(gfv) && snapshot.ClassificationTrash.IsFssForm(gfv))
                additionalProperties.Add(new PropEntry("Gfv", gfv.ToString("d")));

            // Only a seekable stream is rewound; any other stream is loaded from its current
            // position.
            if (content.CanSeek)
                content.Seek(0, SeekOrigin.Begin);

            var document = new XmlDocument {XmlResolver = null};
            document.Load(content);

            var documentElement = document.DocumentElement;
            // With no root element, every property except AdditionalProperties keeps its default:
            // null, or 0 for PeriodCode.
            if (documentElement == null)
                return;

            // Binds the prefix f to the root's own namespace so the XPath expressions match its
            // elements.
            var ns = documentElement.NamespaceURI;
            var nsmgr = new XmlNamespaceManager(document.NameTable);
            nsmgr.AddNamespace("f", ns);

            // When no NumCorr value is found it falls back to "0"; the other attributes have no
            // fallback.
            NumCorr = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@NumCorr", nsmgr), n => n.Value) ?? "0";
            RegNum = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@REG_NUM", nsmgr), n => n.Value);

            var sourceInn = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@INN", nsmgr), n => n.Value);
            var kpp = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@KPP", nsmgr), n => n.Value);
            // The KPP decides whether a leading 00 is stripped from the INN.
            Inn = GetRealInn(sourceInn, kpp);
            Kpp = kpp;

            var sourceOgrn = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@OGRN", nsmgr), n => n.Value);
            Ogrn = GetRealOgrn(sourceOgrn, kpp);

            Name = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@NAME", nsmgr), n => n.Value);
            var year = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@YEAR_NUM", nsmgr), n => n.Value);
            var quart = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@QUART_NUM", nsmgr), n => n.Value);
            InitPeriods(year, quart, out var _);

            // Period bounds and code come from the classification's PeriodCodesHelper for this
            // form id.
            InitPeriods(year, quart,
                        out var periodBegin, out var periodEnd, out var periodCode,
                        gfv, classificationProvider);

            var descriptionPeriodHelper = snapshot.DescriptionPeriodHelper;
            // For non-quarterly forms the description is built without year and quarter; otherwise
            // an unparsable year is passed as 0.
            var desc = (snapshot.FormatProperties.GetTitleDescription(gfv).Period & Periodicity.Quarter) != Periodicity.Quarter
                           ? descriptionPeriodHelper.GetPeriodDescription(gfv, null, null)
                           : descriptionPeriodHelper.GetPeriodDescription(gfv, int.TryParse(year, out var y) ? y : 0, quart);
            PeriodDescription = desc;

            // If either bound is MinValue, the period becomes MinValue to MinValue rather than
            // null.
            if (periodBegin != DateTime.MinValue && periodEnd != DateTime.MinValue)
                Period = new DatePeriod(periodBegin, periodEnd);
            else
                Period = new DatePeriod(DateTime.MinValue, DateTime.MinValue);

            // A negative code from the helper is clamped to 0.
            PeriodCode = periodCode < 0 ? 0 : periodCode;

            if (snapshot.Classification.TryGetForm(gfv, out var form))
            {
                var verString = form.Properties["F4FORM_version"];
                if(!string.IsNullOrEmpty(verString))
                {
                    var ver = F4Version.Parse("0.6");
                    // Version 0.6 or later reads Upoln, and 0.6 or earlier reads DOP_NUM, so
                    // exactly 0.6 reads both. For example, version 0.5 reads only DOP_NUM.
                    var compare = F4Version.Compare(F4Version.Parse(verString), ver);
                    if (compare >= 0)
                        Upoln = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@Upoln", nsmgr), n => n.Value);
                    if (compare <= 0)
                        DopNum = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@DOP_NUM", nsmgr), n => n.Value);
                }
            }

            KpsNum = Maybe.Return(documentElement.SelectSingleNode("/f:F4REPORT/f:TITLE/@KPS_NUM", nsmgr), n => n.Value);

            // For example, a ten-digit RegNum, a four-digit year and code 6 give
            // RegNum_YYYY_06.xml.
            var filename = GenerateFileName(RegNum, year, PeriodCode.ToString("d"));
            // Otherwise FileName stays null, for example when RegNum isn't ten digits or the code
            // is 0.
            if (IsFileNameValid(filename))
                FileName = filename;
        }

        public int PeriodCode { get; }
        public DatePeriod Period { get; }
        public string PeriodDescription { get; }
        public string NumCorr { get; }
        public string Name { get; }
        public string Inn { get; }
        public string Kpp { get; }
        public string Ogrn { get; }
        public string RegNum { get; }
        public string DopNum { get; }
        public string KpsNum { get; }

        public string Upoln { get; }

        public string FileName { get; }
        public IEnumerable<PropEntry> AdditionalProperties { get; }

        /// <summary>
        /// A 10-character INN is returned as is. A 12-character one starting with 00 loses that
        /// prefix only when a KPP is present, turning 00 plus ten digits into the ten-digit INN.
        /// Every other value is returned unchanged.
        /// </summary>
        private string GetRealInn(string sourceInn, string kpp)
        {
            if (sourceInn == null)
                return null;

            switch (sourceInn.Length)
            {
            case 10:
                //ЮЛ
                return sourceInn;
            case 12:
                if (!sourceInn.StartsWith("00"))
                    return sourceInn;
                if (!string.IsNullOrEmpty(kpp)) //ИП
                    return sourceInn.Substring(2);
                break;
            }
            return sourceInn;
        }

        /// <summary>
        /// Delegates to the snapshot's PeriodCodesHelper, passing its last three arguments as null.
        /// </summary>
        private void InitPeriods(string year, string period, out DateTime periodBegin, out DateTime periodEnd, out int periodCode, int gfv, IClassificationProvider classificationProvider)
        {
            var periods = classificationProvider.Snapshot.PeriodCodesHelper.InitPeriodsDate(gfv, year, period, null, null, null);
            periodBegin = periods.PeriodBegin;
            periodEnd = periods.PeriodEnd;
            periodCode = periods.PeriodCode;
        }

        /// <summary>
        /// Same rule as GetRealInn at 13 and 15 characters: a leading 00 on a 15-character value is
        /// stripped only when a KPP is present.
        /// </summary>
        private string GetRealOgrn(string sourceOgrn, string kpp)
        {
            if (sourceOgrn == null)
                return null;

            switch (sourceOgrn.Length)
            {
            case 13:
                //ЮЛ
                return sourceOgrn;
            case 15:
                if (!sourceOgrn.StartsWith("00"))
                    return sourceOgrn;
                if (!string.IsNullOrEmpty(kpp)) //ИП
                    return sourceOgrn.Substring(2);
                break;
            }
            return sourceOgrn;
        }

        /// <summary>
        /// Pads the period code to two digits, so 3 becomes 03. A null regNum or year contributes
        /// an empty segment.
        /// </summary>
        private static string GenerateFileName(string regNum, string year, string quart)
        {
            return regNum + "_" + year + "_" + quart.PadLeft(2, '0') + ".xml";
        }

        /// <summary>
        /// Checks the name without directory or extension: ten digits, a four-digit year, and 03,
        /// 06, 09 or 12, separated by underscores. Null or empty is invalid, and any extension is
        /// accepted.
        /// </summary>
        public static bool IsFileNameValid(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;

            fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            var match = System.Text.RegularExpressions.Regex.Match(fileName, @"^(\d{10})_(\d{4})_(03|06|09|12)$");
            return match.Success;
        }

        /// <summary>
        /// Code used when the year or period can't be mapped to an accepted value.
        /// </summary>
        const int nullPeriodCodeValue = 0;

        /// <summary>
        /// Accepts a year from 0 to 9999 and treats an empty period as 12. Otherwise only 3, 6, 9
        /// or 12 pass through, and anything unparsable or different gives 0; for example, "6" gives
        /// 6 and "7" gives 0.
        /// </summary>
        private void InitPeriods(string годПериодОтч, string периодОтч, out int periodCode)
        {
            if (!int.TryParse(годПериодОтч, out var год) || год > 9999 || год < 0)
            {
                periodCode = nullPeriodCodeValue;
                return;
            }

            if (string.IsNullOrEmpty(периодОтч))
            {
                periodCode = 12;
                return;
            }

            if (!int.TryParse(периодОтч, out periodCode))
            {
                periodCode = 0;
                return;
            }

            periodCode = periodCode switch
                {
                    3 => 3,
                    6 => 6,
                    9 => 9,
                    12 => 12,
                    _ => nullPeriodCodeValue
                    };
        }
    }
}
