/*
 * Base for collectors of a format whose sender, document and file-name details are parsed by
 * FnsHelperFormat3 instead of the Helper contract. Collect reads the requisites it needs and
 * records recipient, sender and payer properties plus a file name rebuilt from the parsed parts.
 * AddReportDescription records period text, year and a description for subclasses.
 */
using System.Text;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public abstract class XmlPropertiesCollectorFormat3 : BasePropertiesCollector
	{
		protected FnsHelperFormat3 helper;

		protected XmlPropertiesCollectorFormat3(int gfv, IClassificationSnapshot classificationSnapshot) :
			base(gfv, classificationSnapshot)
		{
		}

		protected override void Collect(XmlRequisiteReaderLegacy reader)
		{
			AddProperty("IDPol", reader.Read("ИдПол"));
			string senderInn, senderKpp;
			// ParseIdFile and ParseIdDoc must run first, since their sender INN, KPP and coreId
			// feed CreateCorrectFileName below.
			helper.ParseIdFile(reader.Read("ИдФайл"), out senderInn, out senderKpp);
			AddProperty("senderInn", senderInn);
			AddProperty("senderKpp", senderKpp);
			string inn, coreId, docId, correctFileName;
			helper.ParseIdDoc(reader.Read("ИдДок"), out coreId, out docId, out inn);

			// The individual INN is read only when the legal-entity INN read returns null.
			var innFl = reader.Read("ИННЮЛ") ?? reader.Read("ИННФЛ");

			AddProperty("INN", innFl);
			AddProperty("KPP", reader.Read("КППЮЛ"));
			correctFileName = helper.CreateCorrectFileName(senderInn, senderKpp, coreId, reader.Read("ГодПериодОтч"), reader.Read("ИдПол"));
			AddProperty("CorrectFileName", correctFileName);
		}

		protected void AddReportDescription(string year, string periodDescription, string призВидДок, string номерКорр)
		{
			AddProperty("AccountingPeriod", periodDescription);
			AddProperty("AccountingYear", year);
			var str = new StringBuilder();
			Form form = classificationSnapshot.Classification.GetForm(gfv);
			// Unlike XmlPropertiesCollector, the form code here comes only from the КНД property.
			str.AppendFormat("код: {0}; ", form.Properties["КНД"]);
			str.Append(VidDocHelper.Build(призВидДок, номерКорр));
			str.Append(periodDescription);
			AddProperty("AccountDescription", str.ToString());
		}
	}
}
