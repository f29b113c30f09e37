/*
 * Classifies a received reply file. The reply type comes from the first five characters of its
 * file name, lowered before comparison, and the format comes from whether its content parses as
 * XML.
 */
using System.IO;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
	public class IONReplyProperties
	{
		public IONReplyProperties(byte[] content, string fileName)
		{
			OriginalFileName = fileName;
			ReplyType = GetReplyType(fileName);
			Format = GetFormat(content);
		}

		public ReplyType ReplyType
		{
			get;
			private set;
		}

		public string OriginalFileName
		{
			get;
			private set;
		}

		public Format Format
		{
			get;
			private set;
		}

		/// <summary>
		/// The name must have at least five characters; an unlisted prefix gives
		/// ReplyType.Undefined.
		/// </summary>
		private ReplyType GetReplyType(string fileName)
		{
			switch (fileName.Substring(0,5).ToLower())
			{
				case "iu_sp":
					return ReplyType.СправкаОСостоянииРасчетов;

				case "iu_vo":
					return ReplyType.Выписка;

				case "iu_pn":
					return ReplyType.Перечень;
				
				case "iu_at":
					return ReplyType.АктСверки;
				
				case "no_ot":
					return ReplyType.СправкаОбИсполненииОбязанностей;
				
				case "np_np":
					return ReplyType.Протокол;
				
				case "no_np":
					return ReplyType.СообщениеОбОтказе;
			}
			return ReplyType.Undefined;
		}

		private Format GetFormat(byte[] content)
		{
			var reader = new XmlTextReader(new MemoryStream(content));
			// No external resources are resolved while probing. Only the first element is read,
			// and any XmlException, including one raised by non-XML bytes, means Txt.
			reader.XmlResolver = null;
			try
			{
				reader.MoveToContent();
				reader.ReadOuterXml();
				return Format.Xml;
			}
			catch (XmlException)
			{
				return Format.Txt;
			}
		}
	}
}
