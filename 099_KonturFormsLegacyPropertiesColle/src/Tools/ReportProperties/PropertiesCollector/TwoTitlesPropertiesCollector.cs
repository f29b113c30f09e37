/*
 * Extends the base F5 collection with the seller title file identifier, taken from the first of
 * five requisite paths that is present, and with a NeedSecondTitle flag. The flag is set to "true"
 * unless the form is group 1 format 266 with Функция СЧФ, or group 1 format 268 with Функция КСЧФ;
 * in those two cases no flag is added.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class TwoTitlesPropertiesCollector : F5PropertiesCollector
	{
		public TwoTitlesPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
			: base(gfv, classificationSnapshot)
		{
		}

		protected override void Collect(XmlRequisiteReaderLegacy reader)
		{
			base.Collect(reader);
			var form = classificationSnapshot.Classification.GetForm(gfv);
			AddProperty("sellerTitleFileId",
				reader.Read("СвАктИ/ИдАктИ@ИдФайлАктИ")
				?? reader.Read("Документ/ИдДокПРУИсп@ИдФайлИнфИсп")
				?? reader.Read("Документ/ИдТНО@ИдФайлТН")
				?? reader.Read("Документ/ИдДокПТПр@ИдФайлИнфПр")
				?? reader.Read("ИнфПок/ИдИнфПрод@ИдФайлИнфПр"));
			var function = reader.Read("Документ@Функция");
			if (form.GroupId == 1 && form.FormatId == 266 && function == @"СЧФ")
				return;
			if (form.GroupId == 1 && form.FormatId == 268 && function == @"КСЧФ")
				return;
			AddProperty("NeedSecondTitle", "true");
		}
	}
}
