/*
 * Two small XML collectors: one extends the F5 collector with file-name and Okpo requisites, the
 * other records only the DocumentID attribute.
 */
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class BuhOtchPropertiesCollector : F5PropertiesCollector
	{
        public BuhOtchPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
        }

	    protected override void Collect(XmlRequisiteReaderLegacy reader)
		{
	        // Runs the base collection first, so any key it sets keeps its value over the same key
	        // written below.
	        base.Collect(reader);
            // The second path is used only when the first returns null.
            AddProperty("FilenamePZ", reader.Read("ПояснЗап@НаимФайлПЗ") ?? reader.Read("Пояснения@НаимФайлПЗ"));
            AddProperty("FilenameAZ", reader.Read("АудитЗакл@НаимФайлАЗ"));
            AddProperty("FilenameZSHP", reader.Read("ЗаявСХПр@НаимФайлЗСХП"));
            AddProperty("Okpo", reader.Read("СвНП@ОКПО"));
		}
	}

    internal class CustomsPropertiesCollector : XmlPropertiesCollector
    {
        public CustomsPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : 
            base(gfv, classificationSnapshot)
        {
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddProperty("DocumentID", reader.Read("@DocumentID"));
        }
    }
}
