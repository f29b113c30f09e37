/*
 * Supplies the element names and mappings used by the generic ЕДПФР header reader for forms whose
 * fields are direct children of the bunch element; EdPfrReader picks it for РСВ-2 and РВ-3.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class EdPfrCommonDataReader : EdPfrCommonDataReaderBase
    {
        public EdPfrCommonDataReader(string formName, XmlElement elementBunch, EdPfrData edPfrData, XPath xpath, XPathValueGetter xPathValueGetter)
            : base(formName, elementBunch, edPfrData, xpath, xPathValueGetter)
        {
        }

        protected override XPath RegNumberXPath => xpath.New().AppendLocalName("РегНомерПФР");

        protected override XPath FormTypeNumberXPath => xpath.New().AppendLocalName("НомерУточнения");

        protected override XPath ReportingPeriodYearXPath => xpath.New().AppendLocalName("КалендарныйГод");

        protected override XPath OrganizationNameXPath => xpath.New().AppendLocalName("НаименованиеОрганизации");

        protected override XPath InnXPath => xpath.New().AppendLocalName("ИНН");

        protected override XPath KppXPath => xpath.New().AppendLocalName("КПП");

        protected override ReportingPeriod GetReportingPeriod(int reportingPeriodYear)
        {
            // The period code is read beside the year in the bunch and is combined with it by
            // CreateEdpfr.
            var reportingPeriodCode = xPathValueGetter.SafeGetInt(elementBunch, xpath.New().AppendLocalName("КодОтчПериода"));
            return ReportingPeriod.CreateEdpfr(reportingPeriodCode, reportingPeriodYear);
        }

        protected override PFRDocument.AbbreviatedValue GetFormType(int formTypeNumber)
        {
            // Only 0 means the original form; any other number, e.g. 3, gives КОРР with the name
            // Корректирующая.
            var name = formTypeNumber == 0 ? "Исходная" : "Корректирующая";
            var code = formTypeNumber == 0 ? "ИСХД" : "КОРР";
            return new PFRDocument.AbbreviatedValue(code, name);
        }

        /// <summary>
        /// The code is empty and the name is the raw number; e.g. 2 gives the name "2".
        /// </summary>
        protected override PFRDocument.AbbreviatedValue GetCorrectionType(int formTypeNumber) => new PFRDocument.AbbreviatedValue("", formTypeNumber.ToString());
    }
}
