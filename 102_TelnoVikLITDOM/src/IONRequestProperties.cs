/*
 * Reads a request file's XML, decoded as Windows-1251, and exposes four values from it: a file
 * name, a forming date, an inspection code and a request type. The constructor stores the passed
 * file name first, because the getters read it, and then FillProperties calls each getter. When
 * the root element is not К_2_180_06_001_001, the name, date and code come from
 * underscore-separated parts of the passed file name. Otherwise they are read from fixed XML
 * paths, and the name is rebuilt from them. XML, date-format and missing-node failures are
 * rethrown as ApplicationException with a prefix added to the message.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
	public class IONRequestProperties
	{
		private readonly string fileName;

		public IONRequestProperties(byte[] content, string fileName)
		{
			// Must be assigned before FillProperties runs, because GetFileName, GetInspectionCode
			// and GetDate read it when the root marks the new format.
			this.fileName = fileName;

			var encoding = Encoding.GetEncoding("windows-1251");
			var doc = new XmlDocument();
			try
			{
				doc.LoadXml(encoding.GetString(content));
				FillProperties(doc);
			}
			catch (XmlException xmlException)
			{
				throw new ApplicationException("Не удалось загрузить файл ИОН-запроса. " + xmlException.Message, xmlException.InnerException);
			}
			catch (FormatException formatException)
			{
				throw new ApplicationException("Не удалось определить дату формирования файла ИОН-запроса. " + formatException.Message, formatException.InnerException);
			}
			catch (NullReferenceException nullReferenceException)
			{
				// A required XPath node that is absent shows up as a NullReferenceException from
				// InnerText and is reported here.
				throw new ApplicationException("Не найден искомый узел в файле ИОН-запроса. " + nullReferenceException.Message, nullReferenceException.InnerException);
			}
		}

		public string OriginalFileName { get; private set; }
		public DateTime DateOfForming { get; private set; }
		public string InspectionCode { get; private set; }
		public RequestType RequestType { get; private set; }

		private void FillProperties(XmlDocument doc)
		{
			OriginalFileName = GetFileName(doc);
			DateOfForming = GetDate(doc);
			InspectionCode = GetInspectionCode(doc);
			RequestType = GetRequestType(doc);
		}

		private string GetFileName(XmlDocument doc)
		{
			if (NewFormat(doc))
				return fileName;
			// The INN comes from the legal-entity path, or from the individual path when that is
			// absent. If neither exists, node is null, the next line throws, and the constructor
			// reports a missing node.
			var node = doc.DocumentElement.SelectSingleNode("СлЧаст/ОтпрФайл/ИдОтпр/ЮЛ/ИННЮЛ")
					?? doc.DocumentElement.SelectSingleNode("СлЧаст/ОтпрФайл/ИдОтпр/ФЛ/ИННФЛ");
			var inn = node.InnerText;
			node = doc.DocumentElement.SelectSingleNode("СлЧаст/ОтпрФайл/ИдОтпр/ЮЛ/КПП");
			// KPP is optional and becomes an empty string, so an individual's name carries only
			// the INN.
			var kpp = node != null ? node.InnerText : "";
			var batchNumber = doc.DocumentElement.SelectSingleNode("СлЧаст/ОбщСвСч/ИдФайл/НомФайл").InnerText;
			// Example: inspection code 1234, INN 111, KPP 222 and batch 5 give
			// NP_NO_1234_111222_<date as ddMMyyyy>_5.xml.
			return "NP_NO_"
				+ GetInspectionCode(doc)
				+ "_"
				+ inn + kpp
				+ "_"
				+ GetDate(doc).ToString("ddMMyyyy")
				+ "_"
				+ batchNumber
				+ ".xml";

		}

		private bool NewFormat(XmlDocument doc)
		{
			// Any root name other than this one counts as the new format.
			return doc.DocumentElement.Name != @"К_2_180_06_001_001";
		}

		private RequestType GetRequestType(XmlDocument doc)
		{
			// The search covers the whole document, so the first ВидУсл element anywhere is used.
			var requestTypeNode = (XmlElement)doc.DocumentElement.SelectSingleNode("//ВидУсл");
			if (requestTypeNode == null || requestTypeNode.InnerText == null)
				return RequestType.Undefined;
			try
			{
				// Enum.Parse matches member names case-sensitively and also accepts numeric
				// strings. Empty or unknown text throws ArgumentException, which maps to
				// Undefined.
				return (RequestType)Enum.Parse(typeof(RequestType), requestTypeNode.InnerText);
			}
			catch (ArgumentException)
			{
				return RequestType.Undefined;
			}
		}

		private string GetInspectionCode(XmlDocument doc)
		{
			if (NewFormat(doc))
			{
				// In the new format the code is the third underscore-separated part of the file
				// name, so A_B_1234_C gives 1234. Fewer than three parts gives null.
				var fileNameParts = fileName.Split('_');
				if (fileNameParts.Length >= 3)
					return fileNameParts[2];
				return null;
			}
			return doc.DocumentElement.SelectSingleNode("СлЧаст/ИдПол/НО").InnerText;
		}

		private DateTime GetDate(XmlDocument doc)
		{
			if (NewFormat(doc))
			{
				// In the new format with at least five parts, the fifth part must be yyyyMMdd or
				// ParseExact throws FormatException. With fewer parts the code falls through to
				// the XML date.
				var fileNameParts = fileName.Split('_');
				if (fileNameParts.Length >= 5)
					return DateTime.ParseExact(fileNameParts[4], "yyyyMMdd", CultureInfo.InvariantCulture);
			}
			// The old-format date is read as dd.MM.yyyy from ИдФайл/ДатаФайл.
			return DateTime.ParseExact(doc.DocumentElement.SelectSingleNode("СлЧаст/ОбщСвСч/ИдФайл/ДатаФайл").InnerText, "dd.MM.yyyy", CultureInfo.InvariantCulture);
		}
	}
}
