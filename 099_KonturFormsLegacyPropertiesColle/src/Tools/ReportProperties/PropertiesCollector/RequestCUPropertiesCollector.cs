/*
 * Collects the properties of one request form from its requisites: identifying-file data, payer
 * identity, tax authority code, document number, report year and date, a corrective flag, signer
 * details and whether the form is classified as a real report. For gfv 106201 the payer requisite
 * names lack the Р suffix; every other gfv reads the Р-suffixed fields.
 */
using Kontur.FormsClassification;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	internal class RequestCUPropertiesCollector : F5PropertiesCollector
	{
		public RequestCUPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
			: base(gfv, classificationSnapshot)
		{
		}

		protected override void Collect(XmlRequisiteReaderLegacy reader)
		{
			AddPropertiesFromIdFile(reader);
			if (gfv == 106201)
			{
				AddPayerProperties(reader.Read("ИдНомПок1"), reader.Read("ИдНомПок1"), reader.Read("КПППок1"), reader.Read("НаимПок1"));
			}
			else
			{
				AddPayerProperties(reader.Read("ИдНомПокР1"), reader.Read("ИдНомПокР1"), reader.Read("КПППокР1"), reader.Read("НаимПокР1"));
			}
			AddProperty("КодНО", reader.Read("КодНО"));
			AddProperty("НомерДокНП", reader.Read("НомерДокНП"));
			AddReportProperties2(
				null,
				reader.Read("ОтчетГод"),
				null,
				reader.Read(GetDatePath()),
				GetIsCorrective(reader.Read("ПВДок")));
			AddProperty("fioPodp", reader.ReadFio("Подписант/ФИО", " "));
			AddProperty("prPodp", reader.Read("ПрПодп"));
			var isRealReport = classificationSnapshot.ClassificationTrash.GetContentType(gfv) == ContentType.RealReport;
			// Stored as lowercase "true" or "false" through ToString().ToLower().
			AddProperty("mriCodeProvidedByForm", isRealReport.ToString().ToLower());
		}

		/// <summary>
		/// Only the ПВДок values "4", "5" and "6" mark the document as corrective; null or any
		/// other value gives false.
		/// </summary>
		private static bool GetIsCorrective(string pvDoc)
		{
			return pvDoc == "4" || pvDoc == "5" || pvDoc == "6";
		}
	}
}
