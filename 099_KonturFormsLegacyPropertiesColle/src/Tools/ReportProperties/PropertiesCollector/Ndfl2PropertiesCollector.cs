/*
 * Collects 2-NDFL properties in two steps. Collect reads the payer (legal entity or individual),
 * signer and document date, then passes control to the base collector. ReadComplexProperties
 * rewinds the stream twice: first to count the Документ elements, then to load the document and
 * read the signer's FIO through XPath.
 */
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Kontur.FormsClassification.Core;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;
using XLinq = System.Xml.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class Ndfl2PropertiesCollector : F5SmallComplexPropertiesCollector
    {
        public Ndfl2PropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) 
            : base(gfv, classificationSnapshot)
        {
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            string t;
            // The legal-entity INN is checked first and the individual INN second. If neither is
            // present, the last branch passes both INN reads, which are null, along with a null
            // name.
            if ((t = reader.Read("СвЮЛ@ИННЮЛ")) != null)
                AddUlPayerProperties(t, reader.Read("СвЮЛ@КПП"), reader.Read("СвНАЮЛ@НаимОрг"));
            else if ((t = reader.Read("СвФЛ@ИННФЛ")) != null)
                AddFlPayerProperties(t, reader.ReadFio("СвНАФЛ/ФИО", " "));
            else
                AddPayerProperties(reader.Read("СвЮЛ@ИННЮЛ"), reader.Read("СвФЛ@ИННФЛ"), reader.Read("СвЮЛ@КПП"), null);
            AddProperty("prPodp", reader.Read("Подписант@ПрПодп"));
            AddProperty("naimOrgUpPred", reader.Read("СвПред@НаимОрг"));
            AddProperty("BossName", reader.ReadFio("Подписант/ФИО", " ") ?? reader.ReadFio("СвНАФЛ/ФИО", " "));
            AddProperty("fileCreationDate", reader.Read("Документ@ДатаДок"));
            // The base collector runs after this class's own properties have been added.
            base.Collect(reader);
        }

        protected override void ReadComplexProperties(Stream file)
        {
            file.Seek(0, SeekOrigin.Begin);
            // The stream must be rewound before each pass, because the previous reader leaves it
            // at an arbitrary position.
            AddProperty("RecordCount", GetDocCount(file).ToString());

            file.Seek(0, SeekOrigin.Begin);
            var doc = XLinq.XDocument.Load(XmlReader.Create(file));
            AddProperty("fioPodp", GetFio(doc.XPathSelectElement("/Файл/Документ/Подписант/ФИО")));
        }

        /// <summary>
        /// Finds the first Документ element and then counts the Документ siblings that follow it.
        /// Three sibling documents give 3, and a file with none gives 0. Malformed XML is caught
        /// and also counted as 0, so the count never throws on bad input.
        /// </summary>
        private int GetDocCount(Stream file)
        {
            try
            {
                var count = 1;
                using (var xmlReader = XmlReader.Create(file))
                {
                    if (!xmlReader.ReadToFollowing("Документ"))
                        return 0;
                    while (xmlReader.ReadToNextSibling("Документ"))
                        count++;
                    return count;
                }
            }
            catch (XmlException)
            {
                return 0;
            }
        }
    }
}
