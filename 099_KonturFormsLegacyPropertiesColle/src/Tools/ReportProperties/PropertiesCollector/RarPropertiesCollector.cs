/*
 * Collects payer, report period and a built file name from an XML report, with a RarHelper
 * installed as the base helper.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    internal class RarPropertiesCollector : XmlPropertiesCollector
    {
        public RarPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
            helper = new RarHelper(classificationSnapshot);
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            // The payer is read from Реквизиты first and again from ЮЛ or ФЛ, so either layout of
            // the file can supply it.
            AddPayerProperties(reader.Read("Реквизиты@ИННЮЛ"), null, reader.Read("Реквизиты@КППЮЛ"), null);
            AddPayerProperties(reader.Read("ЮЛ@ИННЮЛ"), reader.Read("ФЛ@ИННФЛ"), reader.Read("ЮЛ@КППЮЛ"), null);
            // A missing НомерКорр is treated as correction 0.
            AddReportProperties(
                reader.Read("НомерКорр") ?? "0", 
                reader.Read("ГодПериодОтч"), 
                reader.Read("ПризПериодОтч"), 
                null, null, null);
            // Uses the INN already in the collection after the payer calls, so this step has to
            // stay after them; it is null if none was added.
            AddProperty("CorrectFileName", 
                RarHelper.BuildCorrectFileName(
                    reader.Read("НомФорм"), 
                    properties["INN"],
                    reader.Read("ПризПериодОтч"), 
                    reader.Read("ГодПериодОтч"),
                    reader.Read("Файл@ДатаДок")));
        }
    }
}
