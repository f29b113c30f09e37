/*
 * Parses an XML information request into an IonDocumentOld by reading fixed XPath locations under
 * the К_2_180_06_001_001 root. Create rewinds the stream and calls GetIonDocument, which loads the
 * XML and then reads the service code, tax authority, response format, payer, sender, file
 * identifier, request period and file date. A missing element, a bad date or an unknown service
 * code surfaces as a DocumentFormatException. Create rewraps that exception so its message starts
 * with a single common prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Kontur.FormsClassification.Core;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats.Ion
{
	public class IonDocumentOldFactory : IDocumentsFactory<IonDocumentOld>
	{
		private readonly IClassificationProvider classificationProvider;

		public IonDocumentOldFactory(IClassificationProvider classificationProvider)
		{
			this.classificationProvider = classificationProvider;
		}

		public IonDocumentOld Create(Stream content, string propertiesScenario = null)
		{
			return Create(content, null, DocumentsFactoryMode.Normal, null, propertiesScenario);
		}

		public IonDocumentOld Create(Stream content, IEnumerable<PropEntry> inputProperties, DocumentsFactoryMode mode = DocumentsFactoryMode.Normal, ILog log = null, string propertiesScenario = null)
		{
			if(content == null)
				throw new ArgumentNullException("content");

			// Rewinding lets a stream that was already read be parsed from the start; the stream
			// must support seeking.
			content.Seek(0, SeekOrigin.Begin);
			try
			{
				return GetIonDocument(content);
			}
			catch(DocumentFormatException ex)
			{
				const string messagePrefix = "Неверный формат документа. ";
				// The prefix is removed from the inner message before being prepended, so it does
				// not appear twice when the inner exception already carries it.
				throw new DocumentFormatException(messagePrefix + ex.Message?.Replace(messagePrefix, ""), ex);
			}
		}

		private IonDocumentOld GetIonDocument(Stream content)
		{
			var doc = GetXmlDocument(content);

			int serviceId;
			// A non-numeric ВидУсл leaves serviceId at 0, which has no description, so
			// GetDescription then throws.
			int.TryParse(GetRequiredValue(doc, "К_2_180_06_001_001/ИнфЧаст/ВидУсл"), out serviceId);
			var serviceDescription = ServiceDescriptor.GetDescription(serviceId);
			var taxAuthorityCode = GetRequiredValue(doc, "К_2_180_06_001_001/СлЧаст/ИдПол/НО");
			var responseFormat = GetRequiredValue(doc, "К_2_180_06_001_001/ИнфЧаст/ФормОтв");
			var taxPayerInfo = GetTaxPayerInfo(doc.SelectSingleNode("К_2_180_06_001_001/ИнфЧаст/СвНП"));
			var senderInfo = GetSenderInfo(doc.SelectSingleNode("К_2_180_06_001_001/СлЧаст/ОтпрФайл/ИдОтпр"));
			var requestGuidString = GetRequiredValue(doc, "К_2_180_06_001_001/СлЧаст/ОбщСвСч/ИдФайл/НомФайл");

			return new IonDocumentOld(classificationProvider, serviceId, serviceDescription, GetDatePeriod(doc), taxAuthorityCode,
			                          taxPayerInfo, senderInfo, responseFormat, new Guid(requestGuidString), GetRequestDate(doc));
		}

		private static XmlDocument GetXmlDocument(Stream content)
		{
			try
			{
				// With no resolver, the loader does not fetch external DTDs or entities referenced
				// by the document.
				var result = new XmlDocument {XmlResolver = null};
				result.Load(content);
				return result;
			}
			catch(XmlException e)
			{
				throw new DocumentFormatException("Невалидный XML.", e);
			}
		}

		private static DatePeriod GetDatePeriod(XmlNode doc)
		{
			try
			{
				// Dates must match dd.MM.yyyy exactly, with a two-digit day and month and a
				// four-digit year; a day or month without its leading zero throws FormatException
				// and is reported as a period format error.
				var periodBegin = DateTime.ParseExact(GetRequiredValue(doc, "К_2_180_06_001_001/ИнфЧаст/ДатаЗапр/ДатаНач"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
				var periodEnd = DateTime.ParseExact(GetRequiredValue(doc, "К_2_180_06_001_001/ИнфЧаст/ДатаЗапр/ДатаКон"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
				return new DatePeriod(periodBegin, periodEnd);
			}
			catch(FormatException e)
			{
				throw new DocumentFormatException("Неверный формат даты начала и/или конца периода запроса (элементы 'ДатаНач' и 'ДатаКон').", e);
			}
		}

		private static DateTime GetRequestDate(XmlNode doc)
		{
			try
			{
				return DateTime.ParseExact(GetRequiredValue(doc, "К_2_180_06_001_001/СлЧаст/ОбщСвСч/ИдФайл/ДатаФайл"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
			}
			catch(FormatException e)
			{
				throw new DocumentFormatException("Неверный формат даты составления запроса (элемент 'ДатаФайл').", e);
			}
		}

		/// <summary>
		/// Prefers the legal-entity child, which yields a name, INN and KPP with no fourth value.
		/// Otherwise the individual child yields surname, first name and patronymic joined by
		/// commas without spaces, such as "A,B,C". That string is passed as both the name and the
		/// fourth value, with an INN and no KPP. If neither child exists, the method throws.
		/// </summary>
		private static TaxPayer GetOrganizationInfo(XmlNode node, string ulNodeName, string flNodeName, string ulNameNodeName)
		{
			var ulNode = node.SelectSingleNode(ulNodeName);
			if(ulNode != null)
				return new TaxPayer(GetRequiredValue(ulNode, ulNameNodeName), GetRequiredValue(ulNode, "ИННЮЛ"), GetRequiredValue(ulNode, "КПП"), null);
			var flNode = node.SelectSingleNode(flNodeName);
			if(flNode != null)
			{
				var name = string.Format("{0},{1},{2}", GetRequiredValue(flNode, "ФИО/Фамилия"), GetRequiredValue(flNode, "ФИО/Имя"), GetRequiredValue(flNode, "ФИО/Отчество"));
				return new TaxPayer(name, GetRequiredValue(flNode, "ИННФЛ"), null, name);
			}

			throw new DocumentFormatException(string.Format("Отсутвует элемент '{0}' или '{1}'.", ulNodeName, flNodeName));
		}

		private static TaxPayer GetSenderInfo(XmlNode node)
		{
			if(node == null)
				throw new DocumentFormatException("Отсутствует узел сведений об отправителе (элемент 'ИдОтпр').");

			return GetOrganizationInfo(node, "ЮЛ", "ФЛ", "НаимОрг");
		}

		private static TaxPayer GetTaxPayerInfo(XmlNode node)
		{
			if(node == null)
				throw new DocumentFormatException("Отсутствует узел сведений о налогоплательщике (элемент 'СвНП').");

			return GetOrganizationInfo(node, "СвНПЮЛ", "СвНПИП", "НаимЮЛПол");
		}

		/// <summary>
		/// The XPath is evaluated relative to the given node. A missing match makes
		/// SelectSingleNode return null, and the resulting NullReferenceException is turned into a
		/// DocumentFormatException naming the path.
		/// </summary>
		private static string GetRequiredValue(XmlNode doc, string xPath)
		{
			try
			{
				return doc.SelectSingleNode(xPath).InnerText;
			}
			catch(NullReferenceException e)
			{
				throw new DocumentFormatException(string.Format("Отсутствует элемент '{0}'.", xPath), e);
			}
		}

		/// <summary>
		/// Maps service codes 1 to 5 to their descriptions; any other code, including 0 from an
		/// unparsable ВидУсл, throws DocumentFormatException.
		/// </summary>
		private static class ServiceDescriptor
		{
			private static readonly Dictionary<int, string> services = new Dictionary<int, string>
				{
					{1, "Справка о состоянии расчетов по налогам, сборам и взносам"},
					{2, "Выписка операций по расчету с бюджетом"},
					{3, "Перечень бухгалтерской и налоговой отчетности"},
					{4, "Акт сверки расчетов по налогам, сборам и взносам"},
					{5, "Справка об исполнении обязанностей по уплате налогов, сборов, страховых взносов, пеней и налоговых санкций"},
				};

			internal static string GetDescription(int serviceId)
			{
				try
				{
					return services[serviceId];
				}
				catch(KeyNotFoundException e)
				{
					throw new DocumentFormatException(string.Format("Неизвестный вид услуги {0} (элемент 'ВидУсл').", serviceId), e);
				}
			}
		}
	}
}
