/*
 * Reads stat report properties straight from the report XML. The root element name gives the
 * report type, and attributes or title items give OKPO, year, period and code. The code is then
 * split into OKUD, IDF and IDP. The classification snapshot is used only to decide whether gfv is
 * a stat form and, if so, to add Gfv and resolve the period. All the work happens in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.Formats.Stat
{
    public class StatPropertiesGetter : IStatPropertiesGetter
    {
        public StatPropertiesGetter(IClassificationProvider classificationProvider, Form form, Stream content) 
            : this(classificationProvider, form.Id, content)
        {
        }

        public StatPropertiesGetter(IClassificationProvider classificationProvider, int gfv, Stream content)
        {
            var additionalProperties = new List<PropEntry>();
            AdditionalProperties = additionalProperties;
            var classification = classificationProvider.Snapshot;
            var statFormIs = !IdHelperCore.IncorrectGFV(gfv) && classification.ClassificationTrash.IsStatForm(gfv);
            if (statFormIs)
                additionalProperties.Add(new PropEntry("Gfv", gfv.ToString("d")));
            var specialCorrectFileName = statFormIs && classification.Classification.GetForm(gfv).Properties["specialCorrectFileName"] == "true";
            // Rewinding lets a stream read by an earlier attempt be parsed from its start; a
            // non-seekable stream is read from its current position.
            if (content.CanSeek)
                content.Seek(0, SeekOrigin.Begin);
            // With no XmlResolver, external DTDs and entities are not fetched while loading.
            var doc = new XmlDocument {XmlResolver = null};
            doc.Load(content);
            var root = doc.DocumentElement;
            var rootElementCandidates = new List<XmlElement> { root };
            var rootElement = root;
            // This early return, like the one in the default case, leaves every other property at
            // its default, including a null FileName.
            if (root == null)
            {
                ReportType = StatDocumentType.Unknown;
                return;
            }
            // The name is lower-cased, so the match ignores case. For "otchets", the first nested
            // report or draft element becomes rootElement and is added after the outer root, so
            // FindNode checks the outer element first.
            switch (root.LocalName.ToLower())
            {
                case "report":
                    ReportType = StatDocumentType.Type1;
                    break;
                case "draft":
                    ReportType = StatDocumentType.Type2;
                    break;
                case "otchets":
                    ReportType = StatDocumentType.Type3;
                    rootElement = root.SelectSingleNode("report | draft") as XmlElement;
                    rootElementCandidates.Add(rootElement);
                    break;
                default:
                    ReportType = StatDocumentType.Unknown;
                    return;
            }
            var stat501Forms = new List<int> { 410201, 410301, 410401};
            // For the three forms in stat501Forms the value is taken from okato instead. In both
            // branches, an attribute on the outer root wins over a title item of rootElement.
            if (!stat501Forms.Contains(gfv))
                Okpo = root.SelectSingleNode("@okpo | @okpo1t | @mal_vb_j | @mal_vb_r | @stroyka | @ferm_vb_r | @ferm_vb_j").Return(n => n.Value) ??
                       rootElement.Return(n => n.SelectSingleNode("title/item[@name = 'okpo' or @name = 'min_okpo1' or @name = 'okpo1t' or @name = 'mal_vb_j' or @name = 'mal_vb_r' or @name = 'stroyka' or @name = 'ferm_vb_r' or @name = 'ferm_vb_j']/@value")).Return(n => n.Value);
            else
                Okpo = root.SelectSingleNode("@okato").Return(n => n.Value) ??
                       rootElement.Return(n => n.SelectSingleNode("title/item[@name = 'okato']/@value")).Return(n => n.Value);
               
            var year = FindNode("@year", rootElementCandidates).Return(n => n.Value);
            var period = FindNode("@period", rootElementCandidates).Return(n => n.Value);
            var code = FindNode("@code", rootElementCandidates).Return(n => n.Value);
            // A period that is not an integer, or is "0", yields PeriodCode 0 and PeriodCodeString
            // "0".
            PeriodCode = int.TryParse(period, out var periodCode) ? periodCode : 0;
            PeriodCodeString = PeriodCode != 0 ? period : 0.ToString();
            // The last six characters of the code are IDF and then IDP, and the part before them
            // is OKUD, padded to seven digits. For code "12345678": OKUD "0000012", IDF "345", IDP
            // "678". A code of three to five characters sets only IDP.
            Okud = code.If(s => s.Length > 5).Return(s => s.Substring(0, s.Length - 6).PadLeft(7, '0'));
            Idf = code.If(s => s.Length > 5).Return(s => s.Substring(s.Length - 6, 3));
            Idp = code.If(s => s.Length > 2).Return(s => s.Substring(s.Length - 3));
            var correctYear = int.TryParse(year, out var yearInt);
            if (correctYear)
                additionalProperties.Add(new PropEntry("ReportingYear", yearInt.ToString()));
            // Period and PeriodDescription stay null unless the year parses, the period is nonzero
            // and gfv is a stat form.
            if (correctYear && (PeriodCode != 0) && statFormIs)
                ParsePeriodDescription(classificationProvider, gfv, period, yearInt).Do(r =>
                {
                    Period = r.Period;
                    PeriodDescription = r.PeriodDescription;
                });
            // The name includes the current time to the minute and a new GUID, so it differs on
            // each construction. If any part is null or fails IsFileNameValid, for example a
            // missing OKUD, FileName stays null.
            var fileName = GenerateFileName(Okud, Idf, Idp, Okpo, year, period, DateTime.Now.ToString("yyyyMMddHHmm"), Guid.NewGuid().ToString("D"));
            if (IsFileNameValid(fileName))
                FileName = fileName;
        }

        public int PeriodCode { get; }
        public string PeriodCodeString { get; }
        public DatePeriod Period { get; private set; }
        public string PeriodDescription { get; private set; }
        public string Okpo { get; }
        public string Okud { get; }
        public string Idf { get; }
        public string Idp { get; }
        public StatDocumentType ReportType { get; }
        public string FileName { get;}
        public IEnumerable<PropEntry> AdditionalProperties { get; }
      
        private const int nullPeriodCodeValue = 0;

        private static string GenerateFileName(string okud, string idf, string idp, string okpo, string year,
            string period, string date, string guid)
        {
            return $"{okud}_{idf}_{idp}_{okpo}_{year}_{period}__{date}_{guid}.xml";
        }

        public static bool IsFileNameValid(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            // Expects a 7-digit OKUD, 3-digit IDF and IDP, a 2 to 14 digit OKPO, a 4-digit year, a
            // 1 to 4 digit period, a double underscore, a 12-digit timestamp and a 1 to 36
            // character tail. The extension is stripped first and is not checked.
            const string pattern = @"^(\d{7})_(\d{3})_(\d{3})_(\d{2,14})_(\d{4})_(\d{1,4})__(\d{12})_(.{1,36})$";
            var result = Regex.Match(Path.GetFileNameWithoutExtension(fileName), pattern);
            return result.Success;
        }

        private static XmlNode FindNode(string xPath, IEnumerable<XmlElement> roots)
        {
            foreach (var root in roots)
            {
                var node = root.Return(n => n.SelectSingleNode(xPath));
                if (node != null)
                    return node;
            }
            return null;
        }

        private static PeriodParseResult ParsePeriodDescription(IClassificationProvider classificationProvider, int gfv, string stringPeriod, int year)
        {
            var result = new PeriodParseResult();
            var classification = classificationProvider.Snapshot;

            // The description is looked up even when the period is not a positive integer.
            result.PeriodDescription = classification.DescriptionPeriodHelper.GetPeriodDescription(gfv, year, stringPeriod);

            if (int.TryParse(stringPeriod, out var intPeriod))
            {
                // The year bound matches the range DateTime supports, and a period of 0 or below
                // gets no dates.
                if (intPeriod > 0 && (year >= 1 && year <= 9999))
                    result.Period = new DatePeriod(classification.PeriodCodesHelper.BuildDatePeriod(gfv, year, intPeriod));
            }
            return result;
        }

        private class PeriodParseResult
        {
            public DatePeriod Period { get; set; }
            public string PeriodDescription { get; set; }
        }
    }
}
