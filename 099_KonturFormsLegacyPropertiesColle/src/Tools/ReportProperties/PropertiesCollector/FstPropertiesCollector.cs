/*
 * Fills three groups of properties: the receiver id and corrected file name parsed from ИдФайл,
 * the payer INN from ПЮЛ or ПФЛ together with KPP, and the report correction, year and period
 * code.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class FstPropertiesCollector : XmlPropertiesCollector
    {
        public FstPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
            helper = new FstHelper(classificationSnapshot);
        }
        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddPropertiesFromIdFile(reader);
            // No payer name is passed. Both INN candidates are handed over, and the base overload
            // chooses between them.
            AddPayerProperties(reader.Read("ПЮЛ@ИННЮЛ"), reader.Read("ПФЛ@ИННФЛ"), reader.Read("КПП"), null);
            AddReportProperties(reader.Read("НомКорр"), reader.Read("ОтчетГод"), reader.Read("Период"), null, null, null);
        }

        protected void AddPropertiesFromIdFile(XmlRequisiteReaderLegacy reader)
        {
            // FstHelper.ParseIdFile splits the file-name value into only two parts here.
            FstHelper.ParseIdFile(reader.Read("ИдФайл"), out var idPol, out var corrFileName);
            AddProperty("CorrectFileName", corrFileName); // CorrectFileName
            AddProperty("IDPol", idPol); // idpol
        }
    }
}
