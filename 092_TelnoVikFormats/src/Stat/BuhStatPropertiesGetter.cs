/*
 * Supplies statistics-document properties for accounting reports by reusing the format-5 FNS
 * getter with the accounting form id while answering stat-specific questions with the statistics
 * form id. The base class is built with buhGfv, but Period and the reported Gfv property use the
 * stat gfv passed in.
 */
using System.Collections.Generic;
using System.IO;

using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Core.Tools;

using TelnoVik.Formats.Fns.PropertiesGetters;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Stat
{
	public class BuhStatPropertiesGetter : PropertiesGetterF5, IStatPropertiesGetter
	{
		private readonly int statGfv;

		public BuhStatPropertiesGetter(IClassificationProvider classificationProvider, int gfv, int buhGfv, Stream content)
			: base(classificationProvider, content, buhGfv, new ReportingPeriodReaderF5(buhGfv))
		{
			statGfv = gfv;
			// Period is read again with the stat gfv instead of buhGfv. This happens after the
			// base constructor has run, so reader and reportingPeriodReader already exist.
			Period = reportingPeriodReader.Read(reader, classificationProvider.Snapshot, gfv);
		}

		#region IStatPropertiesGetter

		public int PeriodCode => reportingPeriodReader.ReportingPeriodCode;
		public string PeriodCodeString => reportingPeriodReader.ReportingPeriodCode.ToString();
		public DatePeriod Period { get; }
		/// <summary>
		/// The year is converted to text and back via TryParse, which yields 0 for non-integer
		/// text. The description lookup uses the base class's gfv.
		/// </summary>
		public string PeriodDescription => BuildPeriodDescription(reportingPeriodReader.ReportingYear.ToString(), reportingPeriodReader.ReportingPeriodCode.ToString());
		public string Okpo => reader.Read("СвНП@ОКПО");
		public string Okud => null;
		public string Idf => null;
		public string Idp => null;
		public StatDocumentType ReportType => StatDocumentType.Buh;
		public string FileName => idFile + ".xml";
		#endregion

		/// <summary>
		/// Reports only Gfv, set to the stat form id, and ReportingYear.
		/// </summary>
		protected override HashSet<PropEntry> GetAdditionalProperties()
		{
			return new HashSet<PropEntry>
				   {
					   new PropEntry("Gfv", statGfv.ToString("d")),
					   new PropEntry("ReportingYear", reportingPeriodReader.ReportingYear.ToString())
				   };
		}

		private string BuildPeriodDescription(string year, string period)
		{
			var descriptionPeriodHelper = classificationProvider.Snapshot.DescriptionPeriodHelper;
			int.TryParse(year, out var yearInt);
			return descriptionPeriodHelper.GetPeriodDescription(gfv, yearInt, period);
		}
	}
}
