/*
 * Collects properties from this form's XML requisites. The ИдФайл value is split by
 * AlcHelper.ParseIdFile into the IDPol and CorrectFileName properties. Payer INN and KPP, plus
 * correction number, year and period, are passed to the base class's helpers, with no organisation
 * name and no further report values.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class AlcPropertiesCollector : XmlPropertiesCollector
    {
        public AlcPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
            helper = new AlcHelper(classificationSnapshot);
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddPropertiesFromIdFile(reader);
            // Both the legal-entity and individual INN paths are read; the base method receives
            // whichever values exist.
            AddPayerProperties(reader.Read(@"ДЮЛ@ИННЮЛ"), reader.Read(@"ДФЛ@ИННФЛ"), reader.Read("КПП"), null);
            AddReportProperties(reader.Read("НомКорр"), reader.Read("ОтчетГод"), reader.Read("Период"), null, null, null);
        }

        protected void AddPropertiesFromIdFile(XmlRequisiteReaderLegacy reader)
        {
            var idFile = reader.Read("ИдФайл");
            string idPol, innerIdPol;
            AlcHelper.ParseIdFile(idFile, out idPol, out innerIdPol);
            AddProperty("CorrectFileName", innerIdPol);
            AddProperty("IDPol", idPol);
        }
    }
}
