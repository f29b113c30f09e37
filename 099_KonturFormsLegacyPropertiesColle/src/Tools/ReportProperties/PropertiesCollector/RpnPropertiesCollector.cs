/*
 * Reads an XML report's properties directly from the stream. Form name, short name and type come
 * from the classification snapshot. A fixed set of values is then located by XPath in a DOM loaded
 * with the form's encoding, and an IsCorrective flag is derived from CalcType. Unlike the other
 * collectors it implements IHlPropertiesCollector directly and does not use
 * XmlRequisiteReaderLegacy.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class RpnPropertiesCollector : IHlPropertiesCollector
	{
		#region [Static Readonly Fields]

		/// <summary>
		/// Maps each output property name to the XPath of its value; ORG_INFO[1] means only the
		/// first organization block in the document is read.
		/// </summary>
		private static readonly Dictionary<string, string> propertyToXPathDictionary =
			new Dictionary<string, string>
			{
				{ "INN", "//ORG_INFO[1]/INN" },
				{ "KPP", "//ORG_INFO[1]/KPP" },
				{ "OrgName", "//ORG_INFO[1]/FNAME" },
				{ "ShortOrgName", "//ORG_INFO[1]/SNAME" },
				{ "AccountingYear", "/DATA_PACKET_NI/@YEAR" },
				{ "AccountingPeriodCode", "/DATA_PACKET_NI/@RPT_PERIOD" },
				{ "Rosprir", "//ORG_INFO[1]/CALC_PAYMENT/ROSPRIR" },
				{ "IDPol", "/DATA_PACKET_NI/@RPN_TO" },
				{ "CalcType", "/DATA_PACKET_NI/@CALC_TYPE" },
				{ "CorrectionNumber", "/DATA_PACKET_NI/@NUMB_COR_RPT" }
			};

		#endregion

		#region [Readonly Fields]

		private readonly IClassificationSnapshot classificationSnapshot;

		protected readonly int gfv;

		#endregion

		#region Constructors

		public RpnPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
		{
			this.gfv = gfv;
			this.classificationSnapshot = classificationSnapshot;
		}

		#endregion

		#region [Public Properties]

		public LegacyPresentationType Type => LegacyPresentationType.InnerFuf;

		#endregion

		#region [Public Methods]

		public NameValueCollection GetProperties(Stream file)
		{
			var res = new NameValueCollection();
			var classification = classificationSnapshot.Classification;
			var trash = classificationSnapshot.ClassificationTrash;
			res.Add("FormName", classification.GetForm(gfv).Name);
			res.Add("FormShortName", classification.GetForm(gfv).ShortName);
			res.Add("TypeInf", trash.GetTypeInf(gfv));
			res.Add("PropertiesVersion", 2.ToString());
			// Rewinds when possible so the whole document is parsed even if the stream was read
			// before; a non-seekable stream is read from its current position.
			if (file.CanSeek)
				file.Seek(0, SeekOrigin.Begin);
			var xmlDocument = new XmlDocument();
			var encoding = trash.GetEncoding(gfv);
			// A byte order mark, if present, overrides the classification encoding; disposing the
			// StreamReader also closes the caller's stream.
			using (var innerStreamReader = new StreamReader(file, encoding, true, 0x1000))
			using (var xmlInnerReader = XmlReader.Create(innerStreamReader))
			{
				xmlDocument.Load(xmlInnerReader);
				foreach (var key in propertyToXPathDictionary.Keys)
				{
					var node = xmlDocument.SelectSingleNode(propertyToXPathDictionary[key]);
					// Absent or empty nodes add no key, so consumers must treat a missing key as
					// no value.
					if (node != null && !string.IsNullOrEmpty(node.InnerText))
						res.Add(key, node.InnerText);
				}
				// A missing CalcType makes the indexer return null, so IsCorrective is "false";
				// only the exact value "2" gives "true".
				res.Add("IsCorrective", res["CalcType"] == "2" ? "true" : "false");
				return res;
			}
		}

		#endregion
	}
}
