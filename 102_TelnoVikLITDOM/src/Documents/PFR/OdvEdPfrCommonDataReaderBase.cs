/*
 * Path set for ОДВ-style forms: the insurer's registration number, name, INN and KPP are read
 * under Страхователь, and the period year and code under ОтчетныйПериод. Subclasses still decide
 * how the form-type number maps.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal abstract class OdvEdPfrCommonDataReaderBase : EdPfrCommonDataReaderBase
    {
        protected OdvEdPfrCommonDataReaderBase(string formName, XmlElement elementBunch, EdPfrData edPfrData, XPath xpath, XPathValueGetter xPathValueGetter)
            : base(formName, elementBunch, edPfrData, xpath, xPathValueGetter)
        {
        }

        protected override XPath RegNumberXPath => xpath.New().AppendLocalName("Страхователь").AppendLocalName("РегНомер");

        protected override XPath FormTypeNumberXPath => xpath.New().AppendLocalName("Тип");

        protected override XPath ReportingPeriodYearXPath => xpath.New().AppendLocalName("ОтчетныйПериод").AppendLocalName("Год");

        protected override XPath OrganizationNameXPath => xpath.New().AppendLocalName("Страхователь").AppendLocalName("Наименование");

        protected override XPath InnXPath => xpath.New().AppendLocalName("Страхователь").AppendLocalName("ИНН");

        protected override XPath KppXPath => xpath.New().AppendLocalName("Страхователь").AppendLocalName("КПП");

        protected override ReportingPeriod GetReportingPeriod(int reportingPeriodYear)
        {
            // The code and the year are sibling children of ОтчетныйПериод and are combined by
            // CreateOdv1.
            var reportingPeriodCode = xPathValueGetter.SafeGetInt(elementBunch, xpath.New().AppendLocalName("ОтчетныйПериод").AppendLocalName("Код"));
            return ReportingPeriod.CreateOdv1(reportingPeriodCode, reportingPeriodYear);
        }

        /// <summary>
        /// Ignores the number and always gives an empty code with the name Не указан.
        /// </summary>
        protected override PFRDocument.AbbreviatedValue GetCorrectionType(int formTypeNumber) => new PFRDocument.AbbreviatedValue("", "Не указан");
    }
}
