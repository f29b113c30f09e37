/*
 * Sums numeric attribute values from an XML stream into named requisites in one forward pass with
 * XmlReader. InitializeFromList turns the requisite map into two lookups: element name to the
 * attribute names worth reading, and "Element@Attribute" to the requisites sourced there. GetSums
 * adds each matching attribute value at once to requisites that have no operation code. It also
 * keeps the element's values pending, so a КодВидОпер child's text can add them to requisites
 * whose VidOperCode equals that text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class SummingRequisiteReader
	{
		private SummingRequisiteReader(Dictionary<string, List<string>> elementToAttributesToSum, Dictionary<string, SumReqProperty> reqNameToPath)
		{
			this.elementToAttributesToSum = elementToAttributesToSum;
			elemAttributeToReqName = GetElemAttributeToReqname(reqNameToPath);
		}

		/// <summary>
		/// Attribute names are collected per element without duplicates, so an attribute shared by
		/// several requisites is still read once per element.
		/// </summary>
		public static SummingRequisiteReader InitializeFromList(Dictionary<string, SumReqProperty> reqNameToPath)
		{
			var toAttributesToSum = new Dictionary<string, List<string>>();
			foreach (var property in reqNameToPath.Values)
			{
				var elementName = property.ElementName;
				var attrName = property.AttributeName;
				if (!toAttributesToSum.ContainsKey(elementName))
					toAttributesToSum.Add(elementName, new List<string>());
				if (!toAttributesToSum[elementName].Contains(attrName))
					toAttributesToSum[elementName].Add(attrName);
			}
			return new SummingRequisiteReader(toAttributesToSum, reqNameToPath);
		}

		/// <summary>
		/// Requisite A on X@Sum with code "01" and the input &lt;X
		/// Sum="10"&gt;&lt;КодВидОпер&gt;01&lt;/КодВидОпер&gt;&lt;/X&gt; yields A = 10. A requisite
		/// with no parsable value never appears in the result.
		/// </summary>
		public Dictionary<string, decimal> GetSums(Stream fufStream)
		{
			var result = new Dictionary<string, decimal>();
			var currentElemAndAttributes = new List<Tuple<string, string>>();
			var checkedVidOperCodes = new List<string>();

			using (var reader = XmlReader.Create(fufStream))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							var elementName = reader.Name;
							//если это элемент с ВидОпер то оставляем список туплов, а затем по VidOperCode выбираем реквизиты, которые будем суммировать
							if (elementName == "КодВидОпер" && currentElemAndAttributes.Any())
								continue;
							// Any other element ends the pending values of the previous one, so an
							// operation code applies only to values of the element just before it.
							currentElemAndAttributes.Clear();
							// Applied codes are tracked per pending element so that the same code
							// text does not add its values twice.
							if (checkedVidOperCodes.Count != 0)
								checkedVidOperCodes = new List<string>();
							if (!elementToAttributesToSum.TryGetValue(elementName, out var attributeNames))
								continue;
							while (reader.MoveToNextAttribute())
							{
								var attributeName = reader.Name;
								if (!attributeNames.Contains(attributeName))
									continue;
								var elementReq = elementName + @"@" + attributeName;
								var value = reader.Value;
								// Requisites without an operation code are summed immediately;
								// coded ones wait for the text handling below.
								foreach (var requisites in elemAttributeToReqName[elementReq].Where(r => r.Value.VidOperCode == null))
									AddToSumOrCreate(result, requisites.Key, value);
								currentElemAndAttributes.Add(new Tuple<string, string>(elementReq, value));
							}
							break;
						case XmlNodeType.Text:
							if (!currentElemAndAttributes.Any())
								continue;
							// Text nodes directly inside the tracked element are also matched
							// against operation codes, not only КодВидОпер text.
							if (checkedVidOperCodes.Contains(reader.Value)) continue;
							{
								var value = reader.Value;
								// Gathers the requisites of every pending path whose VidOperCode
								// equals this text, then adds the pending value of the path each
								// requisite reads.
								foreach (var requisite in currentElemAndAttributes
									.Select(tuple => tuple.Item1)
									.SelectMany(reqPath => elemAttributeToReqName[reqPath])
									.ToDictionary(sumReqProperty => sumReqProperty.Key, sumReqProperty => sumReqProperty.Value)
									.Where(r => r.Value.VidOperCode == value))
								{
									foreach (var tuple in currentElemAndAttributes)
									{
										if (requisite.Value.ElementName + @"@" + requisite.Value.AttributeName == tuple.Item1)
											AddToSumOrCreate(result, requisite.Key, tuple.Item2);
									}
								}
								checkedVidOperCodes.Add(value);
							}
							break;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Groups requisites by their "Element@Attribute" source; GetSums looks up this map for
		/// every tracked attribute it meets.
		/// </summary>
		private Dictionary<string, Dictionary<string, SumReqProperty>> GetElemAttributeToReqname(Dictionary<string, SumReqProperty> sumReqProperties)
		{
			var dictionary = new Dictionary<string, Dictionary<string, SumReqProperty>>();
			foreach (var pair in sumReqProperties)
			{
				var key = pair.Value.ElementName + @"@" + pair.Value.AttributeName;
				if (!dictionary.ContainsKey(key))
					dictionary.Add(key, new Dictionary<string, SumReqProperty>());
				dictionary[key].Add(pair.Key, pair.Value);
			}
			return dictionary;
		}

		private void AddToSumOrCreate(Dictionary<string, decimal> result, string key, string value)
		{
			// Parses with NumberStyles.Any and the invariant culture, so "1,234.50" counts as
			// 1234.50 and unparsable text is ignored. Two values "100.5" and "20" for one key sum
			// to 120.5.
			if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var decimalValue))
				return;
			if (!result.ContainsKey(key))
				result.Add(key, decimalValue);
			else
				result[key] += decimalValue;
		}

		private readonly Dictionary<string, List<string>> elementToAttributesToSum;
		private readonly Dictionary<string, Dictionary<string, SumReqProperty>> elemAttributeToReqName;
	}
}
