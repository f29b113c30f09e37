/*
 * Reads the named requisites from a form element and queues one token named "SenderInfo", whose
 * value is their comma-joined values in the order the names are given. The default subclass only
 * supplies a fixed name list.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
	public class ScanerStatisticsSenderInfo : DataScaner
	{
		public ScanerStatisticsSenderInfo(XmlElement formElement, string[] senderInfo)
		{
			var senderInfoValues = new string[senderInfo.Length];
			for(var i = 0; i < senderInfo.Length; i++)
				senderInfoValues[i] = GetRequisite(formElement, senderInfo[i]);
			// Exactly one token is queued whatever the number of names; an empty name list gives
			// an empty value.
			tokens.Add(new Token("SenderInfo", string.Join(",", senderInfoValues), new InnerDataErrorSourceBuilder()));
		}
	}

	public class ScanerStatisticsSenderInfoDefault : ScanerStatisticsSenderInfo
	{
		public ScanerStatisticsSenderInfoDefault(XmlElement formElement)
			: base(formElement, new[]
			{
				"ОКПО",
				"ОКОГУ",
				"ОКАТО",
				"ОКОНХ",
				"ОКВЭД",
				"ОКДП",
				"ОПФ",
				"КФС",
				"ТИП_ПРЕД",
				"ИНН",
				"ОКЕИ",
				"ОКОК",
				"Наименование"
			})
		{
		}
	}
}
