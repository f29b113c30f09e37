/*
 * Describes one summed requisite by its element and attribute name, optionally restricted to an
 * operation code.
 */
using System;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class SumReqProperty
	{
		public string ElementName { get; set; }
		public string AttributeName { get; set; }
		public string VidOperCode { get; set; }

		/// <summary>
		/// Splits "Element@Attribute" at '@'; a string without '@' throws IndexOutOfRangeException,
		/// and any text after a second '@' is dropped.
		/// </summary>
		public static SumReqProperty Simple(string elmAtt)
		{
			return new SumReqProperty {ElementName = elmAtt.Split('@')[0], AttributeName = elmAtt.Split('@')[1]};
		}

		public static SumReqProperty WithVidDoc(string elmAtt, string vidOperCode)
		{
			var property = Simple(elmAtt);
			property.VidOperCode = vidOperCode;
			return property;
		}
	}
}
