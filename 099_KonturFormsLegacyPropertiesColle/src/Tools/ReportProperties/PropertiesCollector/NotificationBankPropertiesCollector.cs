/*
 * Collects properties of a bank notification. Collect takes the bank as the payer and fixes the
 * correction number to zero. ReadComplexProperties parses the stream again to derive the signer
 * sign and the signer's name.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class NotificationBankPropertiesCollector : F5SmallComplexPropertiesCollector
    {
        public NotificationBankPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddPropertiesFromIdFile(reader);
            
            // The bank's INN, KPP and name fill the payer slots, and the second INN slot is null.
            AddPayerProperties(reader.Read("ИННБанк"), null, reader.Read("КППБанк"), reader.Read("СвБанк@НаимБанк"));
            AddProperty("КодНО", reader.Read("КодНО"));

            // No correction number is read from the file; zero is used, and IsCorrective is
            // computed from that same value.
            AddProperty("CorrectionNumber", "0");
            AddProperty("IsCorrective", VidDocHelper.IsCorrective("0") ? "true" : "false");
            AddReportProperties("0", null, null, reader.Read(GetDatePath()), null, null);
        }

        protected override void ReadComplexProperties(Stream file)
        {
            file.Seek(0, SeekOrigin.Begin);
            var xDoc = XDocument.Load(System.Xml.XmlReader.Create(file));

            // Becomes 2 if any Подписант element carries ПрПодп equal to 2. Any other value, or no
            // attribute at all, gives 1.
            var prPodp = xDoc.XPathSelectElements("//Подписант")
                                .Where(podpisant => podpisant != null)
                                .Select(podpisant => podpisant.Attribute("ПрПодп"))
                                .Where(prpodp => prpodp != null)
                                .Select(prpodp => prpodp.Value)
                                .FirstOrDefault(pr => pr == "2") ?? "1";
            AddProperty("prPodp", prPodp);

            // The ФИО of the responsible bank unit wins; the bank head's ФИО is used only when it
            // is absent.
            var fioElement = // Подразделение банка, ответственное за обмен электронными документами
                             xDoc.XPathSelectElement("/Файл/Документ/Подписант/ФИООтвБанк")
                             // ФИО лица, уполномоченного подписывать документы, от имени банка
                             ?? xDoc.XPathSelectElement("/Файл/Документ/Подписант/ФИОРукБанк");
            AddProperty("fioPodp", GetFio(fioElement));
        }
    }
}
