/*
 * Collects the properties of a power of attorney. Collect adds the base properties, then the
 * principal and representative details read by requisite path, preferring legal-entity values over
 * individual ones where both apply. GetProperties first runs ReadComplexProperties, which loads
 * the whole file as an XDocument and stores the representative's person attributes under their own
 * XPath strings as keys. It then builds name, address and identity-document values from those
 * stored attributes, and only afterwards hands over to the base GetProperties.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Kontur.FormsClassification.Core;
using TelnoVik.LIT.DOM.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class WarrantPropertiesCollector : F5SmallComplexPropertiesCollector
	{
		/// <summary>
		/// Each XPath here selects one attribute and also serves as the key its value is stored
		/// under, so ReadComplexProperties can read the value back by the same string.
		/// </summary>
		private static readonly IList<string> paths = new List<string>
		{
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО/@Фамилия",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО/@Имя",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО/@Отчество",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/@ИННФЛ",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/@Гражданство",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/@ДатаРожд",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Индекс",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@КодРегион",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Город",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Район",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@НаселПункт",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Улица",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Дом",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Корпус",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Кварт",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@КодВидДок",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@ВыдДок",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@ДатаДок",
			@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@СерНомДок"
		};

		public WarrantPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
			: base(gfv, classificationSnapshot)
		{
		}

		protected override void Collect(XmlRequisiteReaderLegacy reader)
		{
			base.Collect(reader);
			AddProperty("beginDate", reader.Read("УчСвДов@ДатаНач"));
			AddProperty("endDate", reader.Read("УчСвДов@ДатаОкон"));
			// The legal-entity INN wins; the individual INN is used only when the legal one is
			// absent.
			AddProperty("svPredstInn", reader.Read("НПЮЛ@ИННЮЛ") ?? reader.Read("НПФЛ@ИННФЛ"));
			AddProperty("naimOrgUpPred", reader.Read("СвОрг@НаимОрг"));
			AddProperty("svPredstOgrn", reader.Read("НПЮЛ@ОГРН"));
			AddProperty("svPredstOgrnIp", reader.Read("НПФЛ@ОГРНИП"));
			// Same fallback for the address: the individual address is read only when ReadAddress
			// returns null for the legal entity.
			AddProperty("svPredstAdrRf", ReadAddress("НПЮЛ/АдрРФ", reader) ?? ReadAddress("НПФЛ/АдрРФ", reader));
			AddProperty("svRukOrgInn", reader.Read("СвРукОрг@ИННФЛ"));
			AddProperty("svPredSvFlInn", reader.Read("СведФизЛ@ИННФЛ"));
			AddProperty("svPredstGrazhd", reader.Read("НПФЛ@Гражданство"));
			AddProperty("svPredstDataRozhd", reader.Read("НПФЛ@ДатаРожд"));
			AddProperty("svPredstUdLichnDataDok", reader.Read("НПФЛ/УдЛичн@ДатаДок"));
			AddProperty("svPredstUdLichnVydDoc", reader.Read("НПФЛ/УдЛичн@ВыдДок"));
			AddProperty("svPredstUdLichnKodVydDoc", reader.Read("НПФЛ/УдЛичн@КодВыдДок"));
			AddProperty("svPredSvFlUdLichnKodVydDoc", reader.Read("СведФизЛ/УдЛичн@КодВыдДок"));
			AddProperty("svPredSvFlDataRozhd", reader.Read("СвПред/СведФизЛ@ДатаРожд"));
		}

		public override System.Collections.Specialized.NameValueCollection GetProperties(Stream file)
		{
			// The complex properties are added before the base GetProperties call that produces
			// the returned collection.
			ReadComplexProperties(file);
			return base.GetProperties(file);
		}

		protected override void ReadComplexProperties(Stream file)
		{
			// Rewinds so the document is loaded from its start; Seek on a non-seekable stream
			// throws NotSupportedException.
			file.Seek(0L, SeekOrigin.Begin);
			var xd = XDocument.Load(XmlReader.Create(file));
			foreach (var path in paths)
				AddProperty(path, (xd.XPathEvaluate(path) as IEnumerable)?.Cast<XAttribute>().FirstOrDefault()?.Value);
			// Each non-empty ПрОблПолн element becomes a flag named after its text, e.g. the text
			// "2" yields the property ПрОблПолн2 = "1".
			foreach (var prOblPoln in xd.XPathSelectElements(@"/Файл/Документ/СвУпПред/ПрОблПолн").Where(prOblPoln => !string.IsNullOrEmpty(prOblPoln.Value)).Select(prOblPoln => @"ПрОблПолн" + prOblPoln.Value))
				AddProperty(prOblPoln, @"1");

			// XPathSelectElement yields null when the ФИО element is absent, and GetFio then
			// receives that null.
			AddProperty("upPredFio",
				GetFio(xd.XPathSelectElement(@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО")));
			AddProperty("svPredstFio", GetFio(xd.XPathSelectElement(@"/Файл/Документ/СвПредст/НПФЛ/ФИО")));
			AddProperty("svPredstRukFio", GetFio(xd.XPathSelectElement(@"/Файл/Документ/СвПредст/НПЮЛ/СвРукОрг/ФИО")));
			// These lookups read values that the paths loop above stored under their XPath keys,
			// so they must stay after that loop.
			AddProperty("svPredSvFlAdrRf", GetAddress(
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@КодРегион"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Индекс"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Район"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Город"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@НаселПункт"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Улица"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Дом"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Корпус"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Кварт"]));
			AddProperty("svPredSvFlUdLichn", GetUdLichn(
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@КодВидДок"],
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@СерНомДок"]));
			// The representative's identity document is read from the element itself, because its
			// attributes are not among the stored paths.
			AddProperty("svPredstUdLichn",
				ReadUdLichn(xd.XPathSelectElement(@"/Файл/Документ/СвПредст/НПФЛ/УдЛичн")));
			AddProperty("svPredSvFlUdLichnDataDok",
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@ДатаДок"]);
			AddProperty("svPredSvFlUdLichnVydDok",
				properties[@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@ВыдДок"]);
		}
	}
}
