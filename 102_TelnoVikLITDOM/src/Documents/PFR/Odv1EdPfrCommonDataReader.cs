/*
 * ОДВ-1 variant of the ОДВ header reader that maps the form-type number to one of three codes.
 */
using System;
using System.Xml;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class Odv1EdPfrCommonDataReader : OdvEdPfrCommonDataReaderBase
    {
        public Odv1EdPfrCommonDataReader(string formName, XmlElement elementBunch, EdPfrData edPfrData, XPath xpath, XPathValueGetter xPathValueGetter)
            : base(formName, elementBunch, edPfrData, xpath, xPathValueGetter)
        {
        }

        protected override PFRDocument.AbbreviatedValue GetFormType(int formTypeNumber)
        {
            // Unlike the generic reader, only 0, 1 and 2 are accepted; e.g. 3 throws
            // ArgumentException instead of counting as corrective.
            switch(formTypeNumber)
            {
            case 0:
                return new PFRDocument.AbbreviatedValue("ИСХД", "Исходная");
            case 1:
                return new PFRDocument.AbbreviatedValue("КОРР", "Корректирующая");
            case 2:
                return new PFRDocument.AbbreviatedValue("ОТМН", "Отменяющая");
            default:
                throw new ArgumentException(string.Format("Неизвестный тип формы: {0}", formTypeNumber), nameof(formTypeNumber));
            }
        }
    }
}
