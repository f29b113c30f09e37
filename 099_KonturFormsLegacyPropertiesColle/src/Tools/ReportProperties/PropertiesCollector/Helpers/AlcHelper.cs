/*
 * Supplies one form family's file-name and report-period rules to the shared Helper contract. A
 * static parser pulls a recipient code out of a file identifier. Two period methods turn a year
 * string and a two-digit period code ("03", "06", "09", "12") into display text and into a date
 * range. The form code is read from the classification snapshot passed to the constructor, and
 * both PreparePeriod overloads throw NotSupportedException.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
	#pragma warning disable 612
	internal class AlcHelper : Helper
	{
		private readonly IClassificationSnapshot classificationSnapshot;

		public AlcHelper(IClassificationSnapshot classificationSnapshot)
		{
			this.classificationSnapshot = classificationSnapshot;
		}

		/// <summary>
		/// The pattern is not anchored, so it may match anywhere inside idFile; ИдПол is two digits
		/// followed by any three characters. On null or no match both outputs stay null; on a match
		/// correctFileName is idFile with ".xml" appended.
		/// </summary>
		public static void ParseIdFile(string idFile, out string idPol, out string correctFileName)
		{
			correctFileName = null;
			idPol = null;
			if (idFile == null)
				return;
			var match = Regex.Match(idFile, @"[^_]+_[^_]+_(?<ИдПол>\d{2}.{3})_(?<senderId>\d{19}|\d{12})_(\d{8})_(.{1,36})");
			if (match.Success)
			{
				correctFileName = idFile + ".xml";
				idPol = match.Groups["ИдПол"].Value;
			}
		}

		public override string BuildPeriodDescription(string годПериодОтч, string периодОтч)
		{
			var str = new StringBuilder();
			// Code "12" and any unlisted code add no prefix, so ("2023", "12") gives just "год
			// 2023"; a null year leaves only the prefix.
			switch (периодОтч)
			{
				case "12":
					break;
				case "03":
					str.AppendFormat("первый квартал, ");
					break;
				case "06":
					str.AppendFormat("полугодие, ");
					break;
				case "09":
					str.AppendFormat("9 месяцев, ");
					break;
			}
			if (годПериодОтч != null)
				str.AppendFormat("год {0}", годПериодОтч);
			return str.ToString();
		}

		public override void InitPeriods(string годПериодОтч, string периодОтч, out DateTime begin, out DateTime end, out int periodCode)
		{
			// Returned on every early exit: a year that doesn't parse or lies outside 1–9999, the
			// range a DateTime year accepts, yields MinValue dates and code -1.
			end = begin = DateTime.MinValue;
			periodCode = -1;
			int годПериодОтчInt;
			if (!int.TryParse(годПериодОтч, out годПериодОтчInt))
				return;
			if (годПериодОтчInt > 9999)
				return;
			if (годПериодОтчInt < 1)
				return;
			begin = new DateTime(годПериодОтчInt, 1, 1);
			end = begin;
			if (string.IsNullOrEmpty(периодОтч))
			{
				// A missing period means the whole year, e.g. 2023 gives 1 Jan to 31 Dec with code
				// 12.
				end = begin.AddYears(1).AddDays(-1);
				periodCode = 12;
				return;
			}
			// Each range starts on 1 January and ends the day before begin plus N months, e.g.
			// ("2023", "06") gives 1 Jan to 30 Jun with code 6. An unlisted code such as "05"
			// leaves both dates on 1 January and code -1.
			switch (периодОтч)
			{
				case "03":
					begin = end;
					end = begin.AddMonths(3).AddDays(-1);
					periodCode = 3;
					break;
				case "06":
					begin = end;
					end = begin.AddMonths(6).AddDays(-1);
					periodCode = 6;
					break;
				case "09":
					begin = end;
					end = begin.AddMonths(9).AddDays(-1);
					periodCode = 9;
					break;
				case "12":
					begin = end;
					end = begin.AddYears(1).AddDays(-1);
					periodCode = 12;
					break;
			}
		}

		public override string PreparePeriod(DateTime value1, DateTime value2, bool includeYear = true)
		{
			throw new NotSupportedException();
		}

		public override string PreparePeriod(long ticks1, long ticks2, bool includeYear = true)
		{
			throw new NotSupportedException();
		}

		public override string GetFormatCode(int gfv)
		{
			return classificationSnapshot.Classification.GetForm(gfv).Properties["КФО"];
		}
	}
	#pragma warning restore 612
}
