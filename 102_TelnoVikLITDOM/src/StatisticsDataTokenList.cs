/*
 * Fills tokenValues from each "req" child, keyed by its "name" attribute and holding its "value"
 * attribute.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
	public class StatisticsDataTokenList : DataTokenList
	{
		public StatisticsDataTokenList(XmlElement formRequisitiesElement)
		{
			foreach(XmlElement formRequisitieElement in formRequisitiesElement.SelectNodes("req"))
			{
				tokenValues[formRequisitieElement.GetAttribute("name")] = formRequisitieElement.GetAttribute("value");
			}
		}
	}
}
