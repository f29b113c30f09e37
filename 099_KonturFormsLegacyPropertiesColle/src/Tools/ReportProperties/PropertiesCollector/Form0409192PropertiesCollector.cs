/*
 * Runs the format-3 collection and then adds a report description built from ГодПериодОтч,
 * ПризВидДок and НомерКорр.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class Form0409192PropertiesCollector : XmlPropertiesCollectorFormat3
    {
        public Form0409192PropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
            helper = new FnsHelperFormat3(gfv, classificationSnapshot);
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            // The year value is read once and used both as the report year and inside the period
            // text.
            string yearText = reader.Read("ГодПериодОтч");

            base.Collect(reader);
            AddReportDescription(yearText, BuildPeriodDescription(yearText), reader.Read("ПризВидДок"), reader.Read("НомерКорр"));
        }
        
        /// <summary>
        /// Gives "год 2023" for "2023", and an empty string rather than null when the element is
        /// missing.
        /// </summary>
        private static string BuildPeriodDescription(string годПериодОтч)
        {
            if (годПериодОтч == null)
                return string.Empty;
            return "год " + годПериодОтч;
        }
    }
}
