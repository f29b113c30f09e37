/*
 * Holds named string properties of a report and keeps the first value stored for each name. It can
 * be filled from text with one name per line and an optional tab-separated value, or by merging
 * another collection. The named properties are plain lookups that return null when the key is
 * absent.
 */
using System.Collections.Specialized;
using System.Linq;

namespace TelnoVik.LIT.DOM
{
	public class PropertiesCollection : NameValueCollection
	{
		public PropertiesCollection(string s)
		{
			// Example: a line INN<tab>123 gives INN=123, and a line KPP alone adds KPP with an
			// empty value. A line with two or more tabs splits into three or more parts and is
			// skipped.
			foreach (var line in s.Split('\n'))
			{
				var values = line.Split('\t');
				if (values.Length == 2)
					Add(values[0], values[1]);
				else if (values.Length == 1)
					Add(values[0], "");
			}
		}

		public PropertiesCollection()
		{
		}

		public string INN
		{
			get { return this["INN"]; }
		}

		public string KPP
		{
			get { return this["KPP"]; }
		}

		public string CorrectFileName
		{
			get { return this["CorrectFileName"]; }
		}

		public string IDPol
		{
			get
			{
				return this["IDPol"];
			}
		}

		public string FormName
		{
			get { return this["FormName"]; }
		}

		public string AccountDescription
		{
			get { return this["AccountDescription"]; }
		}

		public string AccountingPeriod
		{
			get { return this["AccountingPeriod"]; }
		}

		public string FormCode
		{
			get { return this["FormCode"]; }
		}

		public string IsMonthForm
		{
			get { return this["IsMonthForm"]; }
		}

		public string KND
		{
			get { return this["KND"]; }
		}

		public string FormVersion
		{
			get { return this["FormVersion"]; }
		}

		public string HasAnyForm
		{
			get { return this["HasAnyForm"]; }
		}

		public string YearOfAccountingPeriod { get { return this["YearOfAccountingPeriod"]; } }

		public string NomerPeriodOtch { get { return this["NomerPeriodOtch"]; } }

		public string PrizPeriodOtch { get { return this["PrizPeriodOtch"]; } }

		public string PrizVidDok { get { return this["PrizVidDok"]; } }

		public string NumKorr { get { return this["NumKorr"]; } }

		public string AccountingPeriodYearInDocumentIdentifier { get { return this["AccountingPeriodYearInDocumentIdentifier"]; } }

		public string CollectedKpp { get { return this["CollectedKpp"]; } }

		public string SeriesNum
		{
			get { return this["SeriesNum"]; }
		}

		public string TypeInf
		{
			get { return this["TypeInf"]; }
		}

		public string SpirtKND
		{
			get { return this["SpirtKND"]; }
		}

		public string ReportingYear
		{
			get { return this["ReportingYear"]; }
		}

		public string ReportKpp
		{
			// Reads the key ReportKPP, which is spelled differently from the property name.
			get { return this["ReportKPP"]; }
		}

		public override void Add(string name, string value)
		{
			// Replaces the base behaviour of appending to an existing name. A name that already
			// has a value is left as it is, so the first value wins and duplicates are dropped
			// instead of joined.
			if (Get(name) == null)
				base.Add(name, value);
		}

		public void MergeWith(PropertiesCollection propertiesToMergeWith)
		{
			// Only names missing here are copied, and existing values are never overwritten.
			// base.Add is used because Get has already been checked.
			foreach (var nameToMerge in propertiesToMergeWith.Keys.Cast<string>().Where(name => Get(name) == null))
				base.Add(nameToMerge, propertiesToMergeWith[nameToMerge]);
		}
	}
}
