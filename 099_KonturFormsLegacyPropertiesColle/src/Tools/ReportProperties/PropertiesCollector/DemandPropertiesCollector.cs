/*
 * Collects requisites for demand documents, taking INN and KPP from the parsed file identifier and
 * reporting the Fuf presentation type instead of the base default.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class DemandPropertiesCollector : XmlPropertiesCollector
    {
        public DemandPropertiesCollector(int gfv, IClassificationSnapshot clsClassificationSnapshot)
            : base(gfv, clsClassificationSnapshot)
        {
        }

        public override LegacyPresentationType Type
        {
            get
            {
                return LegacyPresentationType.Fuf;
            }
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            var idFile = reader.Read("ИдФайл");

            string innFromDemandName, kppFromDemandName;
            // Any output the helper leaves null is skipped by AddProperty, so INN or KPP may be
            // absent from the result.
            DemandHelper.ParseIdFile(idFile, out innFromDemandName, out kppFromDemandName);

            AddProperty("ИдФайл", idFile);
            AddProperty("INN", innFromDemandName);
            AddProperty("KPP", kppFromDemandName);
            AddProperty("AccountingYear", reader.Read("ОтчетГод"));
            AddProperty("PeriodCode", reader.Read("Период"));
        }
    }
}
