/*
 * Maps statistic element names to bookkeeping names using an XML dictionary loaded from an
 * embedded resource when the object is built.
 */
using System;
using System.Reflection;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
	//трансляция названий элементов статистической формы в соотвествующие названия элементов бухгалтерских форм со словарем
	internal class Resolver
	{
		private readonly XmlDocument dictionaryDocument;

		public Resolver()
		{
			dictionaryDocument = new XmlDocument();
			dictionaryDocument.Load(GetType().Assembly.GetManifestResourceStream("TelnoVik.LIT.DOM.Walks.FillerStatistic.Dictionary.xml"));
		}

		public string Resolve(string statName)
		{
			// An entry without a bookkeepingName attribute yields an empty string, which
			// FillerStatistic treats as having no source; a name missing from the dictionary
			// throws instead.
			var singleNode = dictionaryDocument.DocumentElement.SelectSingleNode("//node[@statName='" + statName + "']");
		    if (singleNode == null)
		    {
		        throw new InvalidOperationException("Значение " + statName + " не найдено в словаре");
		    }
		    var element = (XmlElement)singleNode;

		    return element.GetAttribute("bookkeepingName");
		}
	}
}
