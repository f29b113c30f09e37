using System;
using System.Globalization;
using System.Text;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
	/// <summary>
	/// Period rules of the alcohol-market (RAR) declarations: the period sign is the quarter,
	/// "3", "6", "9" for the first three and "0" for the fourth.
	/// </summary>
	internal class RarHelper : Helper
	{
		private readonly IClassificationSnapshot classificationSnapshot;

		public RarHelper(IClassificationSnapshot classificationSnapshot)
		{
			this.classificationSnapshot = classificationSnapshot;
		}

		/// <summary>
		/// Builds "R{НомФорм}_{ИНН}_{ПризПериодОтч}{ГодПериодОтч}_{ДатаДок as ddMMyyyy}.xml"; null
		/// when any part is missing.
		/// </summary>
		public static string BuildCorrectFileName(string nomForm, string inn, string period, string year, string docDate)
		{
			if (nomForm == null || inn == null || period == null || year == null || docDate == null)
				return null;
			if (!DateTime.TryParseExact(docDate, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
				return null;
			return $"R{nomForm}_{inn}_{period}{year}_{date:ddMMyyyy}.xml";
		}

		public override string BuildPeriodDescription(string годПериодОтч, string периодОтч)
		{
			var str = new StringBuilder();
			var quarter = GetQuarter(периодОтч);
			if (quarter > 0)
				str.AppendFormat("{0} квартал, ", quarter);
			if (годПериодОтч != null)
				str.AppendFormat("год {0}", годПериодОтч);
			return str.ToString();
		}

		/// <summary>
		/// A quarter gives its own bounds and the code of its last month (3, 6, 9, 12); an unknown
		/// year or period leaves both bounds at MinValue and code -1.
		/// </summary>
		public override void InitPeriods(string годПериодОтч, string периодОтч, out DateTime begin, out DateTime end, out int periodCode)
		{
			end = begin = DateTime.MinValue;
			periodCode = -1;
			var quarter = GetQuarter(периодОтч);
			if (!int.TryParse(годПериодОтч, out var year) || year < 1 || year > 9999 || quarter == 0)
				return;
			begin = new DateTime(year, (quarter - 1) * 3 + 1, 1);
			end = begin.AddMonths(3).AddDays(-1);
			periodCode = quarter * 3;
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

		private static int GetQuarter(string периодОтч)
		{
			switch (периодОтч)
			{
				case "3": return 1;
				case "6": return 2;
				case "9": return 3;
				case "0": return 4;
				default: return 0;
			}
		}
	}
}
