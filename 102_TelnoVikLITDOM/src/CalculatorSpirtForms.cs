/*
 * Adds protected checks and text builders to CalculatorAllforms: field, licence, date and period
 * checks, lookups in reference tables, and parsing of the document identifier. Most checks read
 * the tree through ContextTreeNode and the inherited value lookups. The Check* lookups open a
 * SqlConnection from DomCustomConfiguration and pass when the connection string or an argument is
 * empty. CheckUniqueNumberInQuarter and GetUniqueNumberInQuarter query the Files table, decode
 * each NUMREC with ParseNumrec, and compare year, number and quarter through the shared
 * QuarterForMonth table.
 */
using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Configuration;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	public class CalculatorSpirtForms : CalculatorAllforms
	{
		/// <summary>
		/// Maps a two-digit period number to its quarter as a string, with "00" also mapping to
		/// quarter 4. A key not in the table makes the indexer return null, so InSameQuarter treats
		/// two unknown numbers as the same quarter.
		/// </summary>
		private static readonly NameValueCollection QuarterForMonth;

		static CalculatorSpirtForms()
		{
			QuarterForMonth = new NameValueCollection
			                  	{
			                  		{"01", "1"},
			                  		{"02", "1"},
			                  		{"03", "1"},
			                  		{"04", "2"},
			                  		{"05", "2"},
			                  		{"06", "2"},
			                  		{"07", "3"},
			                  		{"08", "3"},
			                  		{"09", "3"},
			                  		{"10", "4"},
			                  		{"11", "4"},
			                  		{"12", "4"},
			                  		{"00", "4"},
			                  	};
		}

		/// <summary>
		/// Passes when the parent section counts as empty under SpirtFormReport.EmptySection,
		/// meaning every child after its first is blank or zero. Otherwise the current node must
		/// have a value.
		/// </summary>
		protected bool NotEmptyField()
		{
			if (SpirtFormReport.EmptySection(ContextTreeNode.Parent))
				return true;
			return !String.IsNullOrEmpty(ContextTreeNode.Value);
		}

		protected virtual string GetINN()
		{
			return FindValue("//ИНН_организации");
		}

		protected virtual string GetKPP()
		{
			return FindValue("//КПП_по_месту_нахождения_организации");
		}

		/// <summary>
		/// Reads //АдрОП only when ДокПредстКППОП() holds and that node exists. In every other case
		/// it reads //АдрЮр.
		/// </summary>
		protected string АдрОрг()
		{
			if (ДокПредстКППОП() && Exists("//АдрОП"))
				return ContextTreeNode.GetSingleNode("//АдрОП").Value;
			return ContextTreeNode.GetSingleNode("//АдрЮр").Value;
		}

		/// <summary>
		/// Climbs two levels and picks the всего row whose П000000000003 value attribute equals the
		/// product code. It then joins that row's П000000000001 (fallback "0") with the row code,
		/// so "12" and "3" give "12.3".
		/// </summary>
		protected string П000010000001ActivityValue(string кодВидаПродукции, string кодСтрокиВторойТаблицы)
		{
			var xpath = "../../всего[П000000000003/@value='" + кодВидаПродукции + "']/П000000000001";
			return ContextTreeNode.GetSingleNode(xpath).Return(n => n.Value, "0") + "." + кодСтрокиВторойТаблицы;
		}

		/// <summary>
		/// Uses the nested SpirtPeriodOtch, which accepts only signs "1" and "2".
		/// </summary>
		protected override bool IsPeriodCorrect(string prizPeriodOtch, string numPeriodOtch)
		{
			return new SpirtPeriodOtch(prizPeriodOtch, numPeriodOtch).Check();
		}

		/// <summary>
		/// A blank number passes. Otherwise the text must parse as an int from 1 to 999999, so "0",
		/// "-5" and "1000000" fail.
		/// </summary>
		protected bool CorrectLicenceNumber(string licenceNumber)
		{
			if (string.IsNullOrEmpty(licenceNumber))
				return true;
			var i = 0;
			return int.TryParse(licenceNumber, out i) && 0 < i && i < 1000000;
		}

		/// <summary>
		/// A blank series passes. Otherwise only the Cyrillic letters А or Б are accepted.
		/// </summary>
		protected bool CorrectLicenceSeries(string licenceSeries)
		{
			if (string.IsNullOrEmpty(licenceSeries))
				return true;
			return licenceSeries == "А" || licenceSeries == "Б";
		}

		/// <summary>
		/// A blank date passes, and text not in dd.MM.yyyy form fails. The 2006–2020 window applies
		/// only when //Отчетный_год compares ordinally at or above "2007". For example, a report
		/// year of "2006" accepts a date in 1999, while "2010" rejects it.
		/// </summary>
		protected bool CorrectYearRange(string date)
		{
			if (string.IsNullOrEmpty(date))
				return true;

			DateTime dt;
			if (!DateTime.TryParseExact(date, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
				return false;

			return string.Compare(ContextTreeNode.GetSingleNode("//Отчетный_год").Value, "2007", StringComparison.Ordinal) < 0 || (dt.Year >= 2006 && dt.Year <= 2020);
		}

		/// <summary>
		/// Only four-character values are checked, and they must end in "00", so "1200" passes and
		/// "1234" fails. Null or any other length passes.
		/// </summary>
		protected static bool CheckIdPol(string idPol)
		{
			if (idPol == null || idPol.Length != 4)
				return true;
			return idPol.Substring(2) == "00";
		}

		/// <summary>
		/// Passes when at least one row of [1152014_НомерПериодОтч] matches the sign and number
		/// pair. The empty-argument test runs before Open, so no connection is opened for blank
		/// input.
		/// </summary>
		protected static bool CheckAccountingPeriod(string periodSign, string periodNumber)
		{
			const string connectionSectionName = "Database.System.ConnectionString";
			var connectionString = DomCustomConfiguration.GetValueIfExists(connectionSectionName);
			if (connectionString == string.Empty)
				return true;
			using(var connection = new SqlConnection(connectionString))
			{
				if (periodSign == string.Empty || periodNumber == string.Empty)
					return true;

				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "SELECT COUNT(*) AS Expr1 FROM [1152014_НомерПериодОтч] WHERE (number = @number) AND (sign = @sign)";
				command.Parameters.AddWithValue("@number", periodNumber);
				command.Parameters.AddWithValue("@sign", periodSign);

				// COUNT(*) returns an int from SQL Server, and the cast depends on that.
				var scalar = (int)command.ExecuteScalar();
				return scalar != 0;
			}
		}

		/// <summary>
		/// Works like CheckAccountingPeriod, but matches typeInf and code in [1152014_ТипИнф].
		/// </summary>
		protected static bool CheckActivityKind(string activityKind, string typeInf)
		{
			const string connectionSectionName = "Database.System.ConnectionString";
			var connectionString = DomCustomConfiguration.GetValueIfExists(connectionSectionName);
			if (connectionString == string.Empty)
				return true;
			using(var connection = new SqlConnection(connectionString))
			{
				if (activityKind == string.Empty || typeInf == string.Empty)
					return true;

				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "SELECT COUNT(*) AS Expr1 FROM [1152014_ТипИнф] WHERE (typeInf = @typeInf) AND (code = @activityKind)";
				command.Parameters.AddWithValue("@typeInf", typeInf);
				command.Parameters.AddWithValue("@activityKind", activityKind);

				var scalar = (int)command.ExecuteScalar();
				return scalar != 0;
			}
		}

		/// <summary>
		/// Works like CheckAccountingPeriod, but matches вид and код in [1152014_П000000000003].
		/// </summary>
		protected static bool CheckProductionCode(string productionCode, string activityKind)
		{
			const string connectionSectionName = "Database.System.ConnectionString";
			var connectionString = DomCustomConfiguration.GetValueIfExists(connectionSectionName);
			if (connectionString == string.Empty)
				return true;
			using(var connection = new SqlConnection(connectionString))
			{
				if (productionCode == string.Empty || activityKind == string.Empty)
					return true;

				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "SELECT COUNT(*) AS Expr1 FROM [1152014_П000000000003] WHERE (вид = @activityKind) AND (код = @productionCode)";
				command.Parameters.AddWithValue("@activityKind", activityKind);
				command.Parameters.AddWithValue("@productionCode", productionCode);

				var scalar = (int)command.ExecuteScalar();
				return scalar != 0;
			}
		}

		/// <summary>
		/// Splits the current value into eight pieces. The first is 10 digits; after the two
		/// literal asterisks come 9 digits-or-asterisks, then blocks of 4, 1, 2, 1, 2 and 2 digits,
		/// for 33 characters in all. On a mismatch all eight entries are empty strings, so the
		/// array length is always 8.
		/// </summary>
		protected string[] GetSplittedIDDoc()
		{
			var IDDoc = GetValue(".");
			var re = new Regex(@"^(\d{10})\*\*([\d\*]{9})(\d{4})(\d)(\d{2})(\d)(\d{2})(\d{2})$");
			var m = re.Match(IDDoc);
			var collection = new string[8];
			for(var i = 0; i < 8; i++)
			{
				collection[i] = m.Success ? m.Groups[i + 1].Value : "";
			}
			return collection;
		}

		/// <summary>
		/// Uses the same 33-character layout as GetSplittedIDDoc and captures the 4-digit block at
		/// offset 21. Returns null when //Идентификатор_документа does not match.
		/// </summary>
		protected string GetAccountingYear()
		{
			var re = new Regex(@"^\d{10}\*\*[\d\*]{9}(?<AccountingYear>\d{4})\d\d{2}\d\d{2}\d{2}$");
			var m = re.Match(GetValueIfExists("//Идентификатор_документа"));
			if (!m.Success)
				return null;
			return m.Groups["AccountingYear"].Value;
		}

		/// <summary>
		/// Captures the 2-digit block at offset 26, right after the single digit that follows the
		/// year.
		/// </summary>
		protected string GetNomerPeriodOtch()
		{
			var re = new Regex(@"^\d{10}\*\*[\d\*]{9}\d{4}\d(?<NomerPeriod>\d{2})\d\d{2}\d{2}$");
			var m = re.Match(GetValueIfExists("//Идентификатор_документа"));
			if (!m.Success)
				return null;
			return m.Groups["NomerPeriod"].Value;
		}

		/// <summary>
		/// Captures the 2-digit block at offset 29.
		/// </summary>
		protected string GetReportNumberInYear()
		{
			var re = new Regex(@"^\d{10}\*\*[\d\*]{9}\d{4}\d\d{2}\d(?<ReportNumber>\d{2})\d{2}$");
			var m = re.Match(GetValueIfExists("//Идентификатор_документа"));
			if (!m.Success)
				return null;
			return m.Groups["ReportNumber"].Value;
		}

		/// <summary>
		/// Expects exactly four comma-separated parts. An empty value or any other count gives four
		/// empty strings, so callers can index 0 to 3 without checks.
		/// </summary>
		protected string[] GetSplittedLicenceData()
		{
			var licenceData = GetValue(".");
			var separetedLicenceData = licenceData.Split(',');
			if (licenceData == "" || separetedLicenceData.Length != 4)
				return new[] {"", "", "", ""};
			return separetedLicenceData;
		}

		/// <summary>
		/// Returns a format pattern that pairs with GetSplittedLicenceData. It has no commas when
		/// the value is empty, so four empty parts join back to "", and commas otherwise.
		/// </summary>
		protected string GetUnsplittedLicenceData()
		{
			if (GetValue(".") == "")
				return "{0}{1}{2}{3}";
			return "{0},{1},{2},{3}";
		}

		/// <summary>
		/// Every child must agree with the flag: all filled for "1", all empty for "2". Any other
		/// flag fails unless there are no children, because All over an empty list is true.
		/// </summary>
		protected bool IsLicenseCorrect(string prizNalichLic)
		{
			return ContextTreeNode.GetNodeList("*").All(child => child.Value != "" && prizNalichLic == "1" || child.Value == "" && prizNalichLic == "2");
		}

		/// <summary>
		/// Each requisite comes from GetRequisiteValue. Sign "1" describes a month and "2" a
		/// quarter. Any other sign, including empty, gives "период не задан" whatever the year and
		/// number are.
		/// </summary>
		protected override string GetAccountPeriodDescription()
		{
			var accountingYear = GetRequisiteValue("//Год_периода_отчетности_в_идентификаторе_документа", "//Год_периода_отчетности");
			if (accountingYear == "")
				accountingYear = "реквизит не заполнен";
			var accountPeriodSign = GetRequisiteValue("//Признак_периода_отчетности_в_идентификаторе_документа", "//Признак_периода_отчетности");
			var accountingPeriod = GetRequisiteValue("//Номер_периода_отчетности_в_идентификаторе_документа", "//Номер_периода_отчетности");
			if (accountingPeriod == "")
				accountingPeriod = "реквизит не заполнен";
			switch (accountPeriodSign)
			{
				case "1":
					return "месяц " + accountingPeriod + ", год " + accountingYear;
				case "2":
					return "квартал " + accountingPeriod + ", год " + accountingYear;
				default:
					return "период не задан";
			}
		}

		protected override string GetAccountDescription()
		{
			return "период отчетности: " + GetAccountPeriodDescription();
		}

		protected string AccountDescription()
		{
			return "Признак вида документа: " + GetDocumentSign() + "; период отчетности: " + GetAccountingPeriod();
		}

		/// <summary>
		/// Here the sign comes from //Признак_отчетного_периода: "1" is a month, and "3", "6", "9"
		/// and "0" are quarters 1 to 4. Only the month case uses the period number.
		/// </summary>
		protected string GetAccountingPeriod()
		{
			var accountingYear = GetValueIfExists("//Отчетный_год");
			var accountPeriodSign = GetValueIfExists("//Признак_отчетного_периода");
			var accountingPeriod = GetRequisiteValue("//Номер_периода_отчетности_в_идентификаторе_документа", "//Номер_периода_отчетности");
			switch (accountPeriodSign)
			{
				case "1":
					return "месяц " + accountingPeriod + ", год " + accountingYear;
				case "3":
					return "1-й квартал " + accountingYear + " года";
				case "6":
					return "2-й квартал " + accountingYear + " года";
				case "9":
					return "3-й квартал " + accountingYear + " года";
				case "0":
					return "4-й квартал " + accountingYear + " года";
				default:
					return "период не задан";
			}
		}

		/// <summary>
		/// Passes when no Files row for the same organisation key and year already uses this number
		/// in the same quarter. The key joins identifier characters 0–9 and 12–20, and identifiers
		/// shorter than 33 characters fail. For example, a period "05" and a stored Период "04"
		/// both map to quarter 2 and clash.
		/// </summary>
		protected bool CheckUniqueNumberInQuarter(string IdDoc)
		{
			if (DomCustomConfiguration.GetValueIfExists("Testing.Forms.DisableUniqueNumberCheckForSpirtForms").ToUpper() == "TRUE")
				return true;
			if (IdDoc == null || IdDoc.Length < 33)
				return false;
			var orgID = IdDoc.Substring(0, 10) + IdDoc.Substring(12, 9);
			var nomerPOtch = IdDoc.Substring(26, 2);
			var number = IdDoc.Substring(29, 2);
			var yearStr = IdDoc.Substring(21, 4);
			using(var con = new SqlConnection(DomCustomConfiguration.GetValueIfExists("Database.Regusers.ConnectionString")))
			{
				con.Open();
				var cmd = new SqlCommand("SELECT NUMREC FROM Files WHERE SHORTCUT LIKE @a24 or SHORTCUT LIKE @a7", con);
				// In both LIKE patterns _ matches any single character, and the year part is only
				// its last digit. @a7 uses characters 5–9 of the key, while @a24 uses the whole
				// 19-character key.
				cmd.Parameters.AddWithValue("@a7", "a_" + orgID.Substring(5, 5) + "___" + yearStr.Substring(3) + ".___");
				cmd.Parameters.AddWithValue("@a24", "a_" + orgID + "___" + yearStr.Substring(3) + ".___");
				using(SqlDataReader rdr = cmd.ExecuteReader())
				{
					while (rdr.Read())
					{
						var nv = ParseNumrec(rdr.GetString(0));
						if (nv["Год"] == yearStr && InSameQuarter(nv["Период"], nomerPOtch) && nv["Номер"] == number)
							return false;
					}
					return true;
				}
			}
		}

		/// <summary>
		/// Collects the Номер values already used in the same year and quarter, using the same two
		/// LIKE patterns, and returns the lowest free one from GetFreeNum. The KPP part is //КППМОП
		/// when //Документ_представляется is "220", otherwise //КППМО. When that is empty, it falls
		/// back to characters 12–20 of //Идентификатор_файла.
		/// </summary>
		protected string GetUniqueNumberInQuarter(string year, string nomerPeriodOtch)
		{
			var innKpp = GetValueIfExists("//Идентификатор_файла").Substring(0, 10);
			var kpp = GetValueIfExists("//КППМО");
			if (GetValueIfExists("//Документ_представляется") == "220")
				kpp = GetValueIfExists("//КППМОП");
			if (kpp == string.Empty)
				kpp = GetValueIfExists("//Идентификатор_файла").Substring(12, 9);
			using(var con = new SqlConnection(DomCustomConfiguration.GetValueIfExists("Database.Regusers.ConnectionString")))
			{
				con.Open();
				var cmd = new SqlCommand("SELECT NUMREC FROM Files WHERE SHORTCUT LIKE @a24 or SHORTCUT LIKE @a7", con);
				cmd.Parameters.AddWithValue("@a7", "a_" + innKpp.Substring(5, 5) + "___" + year.Substring(3) + ".___");
				cmd.Parameters.AddWithValue("@a24", "a_" + innKpp + kpp + "___" + year.Substring(3) + ".___");
				using(var rdr = cmd.ExecuteReader())
				{
					var numbers = new System.Collections.Generic.List<string>();
					while (rdr.Read())
					{
						var nv = ParseNumrec(rdr.GetString(0));
						if (nv["Год"] == year && InSameQuarter(nv["Период"], nomerPeriodOtch))
							numbers.Add(nv["Номер"]);
					}
					return GetFreeNum(numbers);
				}
			}
		}

		/// <summary>
		/// The syntax node wins whenever it exists, even if its value is empty. Only a missing node
		/// falls back to the semantic XPath.
		/// </summary>
		private string GetRequisiteValue(string syntaxXpath, string semanticsXpath)
		{
			if (!Exists(syntaxXpath))
				return GetValueIfExists(semanticsXpath);
			return GetValue(syntaxXpath);
		}

		/// <summary>
		/// For example, "02" and "03" both map to "1" and count as the same quarter.
		/// </summary>
		private static bool InSameQuarter(string baseNum, string newNum)
		{
			return QuarterForMonth[baseNum] == QuarterForMonth[newNum];
		}

		/// <summary>
		/// Decodes key:value pairs separated by '/'. Pieces without exactly one colon are skipped,
		/// and null or empty input gives an empty collection whose indexer returns null. A repeated
		/// key's values come back joined by commas.
		/// </summary>
		private static NameValueCollection ParseNumrec(string numrec)
		{
			var NV = new NameValueCollection();
			if (string.IsNullOrEmpty(numrec))
				return NV;
			foreach(var pair in numrec.Split('/'))
			{
				var kp = pair.Split(':');
				if (kp.Length == 2)
					NV.Add(kp[0], kp[1]);
			}
			return NV;
		}

		/// <summary>
		/// Returns the first of "01" to "99" that is not in the list, so ["01","02","04"] gives
		/// "03". When all 99 are used it returns "XX".
		/// </summary>
		private static string GetFreeNum(System.Collections.Generic.List<string> list)
		{
			for(var i = 1; i < 100; i++)
			{
				var t = i.ToString("00");
				if (!list.Contains(t))
					return t;
			}
			return "XX";
		}

		/// <summary>
		/// Narrower than PeriodOtch: sign "1" accepts month numbers 01–12 and sign "2" accepts
		/// quarter numbers 01–04. Every other sign fails, including empty.
		/// </summary>
		private class SpirtPeriodOtch
		{
			private readonly string prizPeriodOtch;
			private readonly string numPeriodOtch;

			public SpirtPeriodOtch(string prizPeriodOtch, string numPeriodOtch)
			{
				this.prizPeriodOtch = prizPeriodOtch;
				this.numPeriodOtch = numPeriodOtch;
			}

			public bool Check()
			{
				switch (prizPeriodOtch)
				{
					case "1":
						return IsMonthPeriodNumber();
					case "2":
						return IsQuarterPeriodNumber();
					default:
						return false;
				}
			}

			private bool IsMonthPeriodNumber()
			{
				switch (numPeriodOtch)
				{
					case "01":
					case "11":
					case "02":
					case "12":
					case "03":
					case "04":
					case "05":
					case "06":
					case "07":
					case "08":
					case "09":
					case "10":
						return true;
					default:
						return false;
				}
			}

			private bool IsQuarterPeriodNumber()
			{
				switch (numPeriodOtch)
				{
					case "01":
					case "02":
					case "03":
					case "04":
						return true;
					default:
						return false;
				}
			}
		}
	}
}
