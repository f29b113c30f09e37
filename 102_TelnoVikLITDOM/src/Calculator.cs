/*
 * Base class whose public parameterless methods are called by name through Calculate, which first
 * stores the context object, token buffer and settings in fields that the protected helpers read.
 * The XPath helpers treat the context object as a DataTreeNode. The other helpers are validators
 * and formatters for dd.MM.yyyy dates and reporting periods, INN numbers, OKP/OKEI pairs checked
 * against a database table, and comma-separated sender data.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using TelnoVik.LIT.DOM.Configuration;
using System.Linq;

namespace TelnoVik.LIT.DOM
{
	public class Calculator
	{
		protected object contextObject;
		protected TokenBuffer tokenBuffer;
		protected Settings settings;

		protected DataTreeNode ContextTreeNode
		{
			get { return (DataTreeNode)contextObject; }
		}

		public object Calculate(object contextObject, TokenBuffer tokenBuffer, Settings settings, string methodName)
		{
			try
			{
				// Each call overwrites these shared fields, so the invoked method sees only the
				// values of the current call.
				this.contextObject = contextObject;
				this.tokenBuffer = tokenBuffer;
				this.settings = settings;
				// Passing null arguments means only a public instance method without parameters
				// can match, looked up on the runtime type so subclasses supply the methods.
				return GetType().InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, this, null);
			}
			catch (Exception exception)
			{
				// Reflection wraps exceptions thrown by the invoked method in a
				// TargetInvocationException; the inner one is rethrown so callers see the method's
				// own error.
				if (exception.InnerException != null)
					throw exception.InnerException;
				throw;
			}
		}

		protected static bool IsInnWCheckFromAllForms(string inn)
		{
			try
			{
				// Only 10- or 12-character values reach the control-digit check; a FormatException
				// from that check counts as invalid.
				return (inn.Length == 10 || inn.Length == 12) && ControlDigitChecker.CheckInn(inn);
			}
			catch (FormatException)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the first day (periodBound "0") or last day (any other bound) of a year ("3"),
		/// quarter ("2") or month ("1") period. For quarter num 3 the start month is (3-1)*3+1 = 7
		/// and the end month is 9, giving 01.07 and 30.09. Any other priznPeriod gives an empty
		/// string.
		/// </summary>
		protected string CountPeriods(string priznPeriod, string yearPeriod, string numPeiod, string periodBound)
		{
	        var year = int.Parse(yearPeriod);
	        var num = int.Parse(numPeiod);
			switch(priznPeriod)
			{
				case "3":
					if(periodBound == "0")
						return new DateTime(year, 1, 1).ToString("dd.MM.yyyy");
					return new DateTime(year, 12, 31).ToString("dd.MM.yyyy");
				case "2":
					if (periodBound == "0")
						return new DateTime(year, (num - 1) * 3 + 1, 1).ToString("dd.MM.yyyy");
					return new DateTime(year, num * 3, DateTime.DaysInMonth(year, num * 3)).ToString("dd.MM.yyyy");
				case "1":
					if (periodBound == "0")
						return new DateTime(year, num, 1).ToString("dd.MM.yyyy");
					return new DateTime(year, num, DateTime.DaysInMonth(year, num)).ToString("dd.MM.yyyy");
				default:
					return "";
			}
		}

		/// <summary>
		/// The regex fixes the exact shape, and the format info lets Convert parse dot-separated
		/// day-first dates; a shape match such as 31.02 still fails parsing.
		/// </summary>
		private static readonly Regex dateRegex = new Regex(@"^\d{2}\.\d{2}\.\d{4}$");
		private static readonly DateTimeFormatInfo dateFormatInfo = new DateTimeFormatInfo { DateSeparator = ".", ShortDatePattern = "dd.MM.yyyy" };

		/// <summary>
		/// Accepts only same-year periods that end at a quarter end and start either on 01.01 or at
		/// the start of that same quarter; for example 01.04–30.06 and 01.01–30.06 pass, but
		/// 01.04–30.09 does not.
		/// </summary>
		protected static bool IsCorrectPeriods(string periodBegin, string periodEnd)
		{
			if (!dateRegex.IsMatch(periodBegin) || !dateRegex.IsMatch(periodEnd)) return false;
			try
			{
				DateTime beginDate = Convert.ToDateTime(periodBegin, dateFormatInfo);
				DateTime endDate = Convert.ToDateTime(periodEnd, dateFormatInfo);
				if (beginDate.Year != endDate.Year)
					return false;
			}
			catch (FormatException)
			{
				return false;
			}
			var pb = periodBegin.Substring(0, 5);
			var pe = periodEnd.Substring(0, 5);
			switch (pe)
			{
				case "31.03":
					return pb == "01.01";
				case "31.12":
					return pb == "01.01" || pb == "01.10";
				case "30.06":
					return pb == "01.01" || pb == "01.04";
				case "30.09":
					return pb == "01.01" || pb == "01.07";

			}
			return false;
		}

		protected static bool IsDateType(string date)
		{
			if (!dateRegex.IsMatch(date)) return false;

			try
			{
				Convert.ToDateTime(date, dateFormatInfo);
			}
			catch (FormatException)
			{
				return false;
			}
			return true;
		}

		protected static bool CheckCorrectionNumber(string number)
		{
			int intNumber;
			// TryParse also accepts forms such as "01" or " 1", which count as 1.
			if (!int.TryParse(number, out intNumber))
				return false;
			return intNumber == 1;
		}

		protected static bool CheckСorrespondenceOKPAndOkei(string okp, string okei, string rowNumber)
		{
			if (!Regex.IsMatch(okp, @"^\d{10}$") || !Regex.IsMatch(okei, @"^\d{4}$"))
				return false;
#pragma warning disable SqlResolve // SQL problems
			using (
				var sqlConnection =
					new SqlConnection(DomCustomConfiguration.GetValue("Database.System.ConnectionString")))
			{
				sqlConnection.Open();
				SqlCommand sqlCommand = sqlConnection.CreateCommand();
				// The table name is suffixed with rowNumber, with ']' doubled so it stays inside
				// the bracketed identifier; a null rowNumber gives no suffix.
				sqlCommand.CommandText = string.Format("select count(*) as Expr1 from [Челябинск_ОКП_ОКЕИ_{0}] where [ОКП] = @okp and [ОКЕИ] = @okei", (rowNumber ?? "").Replace("]", "]]"));
				sqlCommand.Parameters.AddWithValue("@okp", okp);
				sqlCommand.Parameters.AddWithValue("@okei", okei);
				return ((int)sqlCommand.ExecuteScalar()) != 0;
			}
#pragma warning restore SqlResolve // SQL problems
		}

		/// <summary>
		/// Copies the first nodesCount-1 comma-separated pieces and rejoins the rest, commas
		/// included, into the last slot: "a,b,c,d" with 3 gives "a", "b", "c,d".
		/// </summary>
		protected static string[] SplitSenderInfo(string nodeValue, int nodesCount)
		{
			string[] data = nodeValue.Split(',');
			string[] resultData = new string[nodesCount];

			for (int i = 0; i < nodesCount - 1; i++)
				resultData[i] = data[i];

			resultData[nodesCount - 1] = "";
			for (int i = nodesCount - 1; i < data.Length - 1; i++)
				resultData[nodesCount - 1] += data[i] + ",";
			resultData[nodesCount - 1] += data[data.Length - 1];
			return resultData;

		}

		/// <summary>
		/// Builds a format string with one placeholder per '1' in pattern, keyed by its position:
		/// "1011" gives "{0},{2},{3}" and "0110" gives "{1},{2}". No comma precedes the first placeholder.
		/// </summary>
		protected string UnSplitSenderInfo(string pattern)
		{
			StringBuilder sb = new StringBuilder("");
			for (int i = 0; i < pattern.Length; i++)
			{
				if (pattern[i] == '1')
					sb.AppendFormat("{1}{{{0}}}", i, sb.Length == 0 ? "" : ",");
			}
			return sb.ToString();
		}

		/// <summary>
		/// February always gives 28, whatever the year; a 0 result marks an invalid month number
		/// for the callers.
		/// </summary>
		protected static int GetLastMonthDayForStatistic(int monthNumber)
		{
			switch (monthNumber)
			{
				case 1:
				case 3:
				case 5:
				case 7:
				case 8:
				case 10:
				case 12:
					return 31;
				case 4:
				case 6:
				case 9:
				case 11:
					return 30;
				case 2:
					return 28;
			}

			return 0;
		}

		protected static string GetEndDateForQuarterForStatistic(string startDate)
		{
			switch (startDate)
			{
				case "01.01":
					return "31.03";
				case "01.04":
					return "30.06";
				case "01.07":
					return "30.09";
				case "01.10":
					return "31.12";
				default:
					return "";
			}
		}

		/// <summary>
		/// Requires the same month and year and an end day equal to the month's last day; the start
		/// day itself is not compared, and 29.02 as an end always fails.
		/// </summary>
		protected static bool CheckMonthPeriodForStatistic(string startDate, string endDate)
		{
			if (!dateRegex.IsMatch(startDate) || !dateRegex.IsMatch(endDate))
				return false;
			string[] start = startDate.Split('.');
			string[] end = endDate.Split('.');
			if (start.Length != 3 || end.Length != 3)
				return false;

			for (int i = 1; i < 3; i++)
			{
				if (start[i] != end[i])
					return false;
			}
			int monthNumber = int.Parse(start[1]);
			if (GetLastMonthDayForStatistic(monthNumber) == 0)
				return false;

			return GetLastMonthDayForStatistic(monthNumber) == int.Parse(end[0]);
		}

		protected bool CheckMonthOrQuarterPeriodForStatistic(string startDate, string endDate)
		{
			return CheckMonthPeriodForStatistic(startDate, endDate) || CheckQuarterPeriodForStatistic(startDate, endDate);
		}

		/// <summary>
		/// The start day and month must be one of the four quarter starts, and the end day and
		/// month must be the matching quarter end, within the same year.
		/// </summary>
		protected static bool CheckQuarterPeriodForStatistic(string startDate, string endDate)
		{
			if (!dateRegex.IsMatch(startDate) || !dateRegex.IsMatch(endDate))
				return false;

			string[] start = startDate.Split('.');
			string[] end = endDate.Split('.');
			if (start.Length != 3 || end.Length != 3)
				return false;

			if (start[2] != end[2])
				return false;

			if (GetEndDateForQuarterForStatistic(startDate.Substring(0, 5)) == "")
				return false;

			return GetEndDateForQuarterForStatistic(startDate.Substring(0, 5)) == endDate.Substring(0, 5);
		}

		[XPathAttribute]
		protected virtual string GetValue(string xPath)
		{
			// Resolves the path against the context node and returns its string value;
			// GetValueIfExists below returns an empty string when no node matches.
			return ContextTreeNode.GetSingleNode(xPath).Value;
		}

		[XPathAttribute]
		protected virtual string GetValueIfExists(string xPath)
		{
			DataTreeNode treeNode = ContextTreeNode.GetSingleNode(xPath);
			if (treeNode == null)
				return string.Empty;
			return treeNode.Value;
		}

		[XPathAttribute]
		protected virtual decimal GetTypedValue(string xPath)
		{
			return (decimal)ContextTreeNode.GetSingleNode(xPath).TypedValue;
		}

		[XPathAttribute]
		protected virtual decimal GetCount(string xPath)
		{
			return ContextTreeNode.GetNodeList(xPath).Count;
		}

		[XPathAttribute]
		protected virtual decimal Sum(string valuesXPath)
		{
			// Each matched node's typed value is cast to decimal; an empty node list sums to 0.
			return ContextTreeNode.GetNodeList(valuesXPath).Sum(treeNode => (decimal)treeNode.TypedValue);
		}

		[XPathAttribute]
		protected virtual bool Exists(string xPath)
		{
			return ContextTreeNode.GetSingleNode(xPath) != null;
		}

		protected virtual string GetTokenValue(string tokenName)
		{
			return tokenBuffer.GetTokenValue(tokenName);
		}

		/// <summary>
		/// Left-pads with zeros: "42" with length 5 gives "00042", and a longer number is returned
		/// unchanged, not truncated.
		/// </summary>
		protected string FillZero(string number, int length)
		{
			StringBuilder sb = new StringBuilder();
			int count = length - number.Length;
			if (count < 0)
				count = 0;
			sb.Append('0', count);
			sb.Append(number);
			return sb.ToString();
		}
	}
}
