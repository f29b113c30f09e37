/*
 * Produces report file names ending in a document number. The number is either drawn at random or
 * taken from a per inn, kpp and year counter in the RecNumbers table of a SQL Server database
 * named in configuration. The counter path computes the next number inside a rolled-back
 * transaction and stores it through UpdateNumber in a separate transaction. Both paths use
 * StartingReportNumber, which is read from configuration and must match a pattern ending in 0001.
 */
using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Configuration;

namespace TelnoVik.LIT.DOM
{
	public static class ReportFileNameGenerator
	{
		private static int StartingReportNumber
		{
			get
			{
				var strValue = DomCustomConfiguration.GetValue(theFirstReportNumberParamName);
				if(!theFirstReportNumberStringRegex2008.IsMatch(strValue))
					throw new FormatException(String.Format("Указанный в настройках первый номер '{0}' отчета не соответствует формату '####0001'", strValue));
				// Returns one less than the configured first number, so that adding 1 yields the
				// first number itself. For example, '20150001' gives 20150000, so the first
				// CalculateNextIdDoc result is 20150001.
				return Convert.ToInt32(strValue) - 1;
			}
		}

		[Obsolete("Use GetFileNameWithRandomUniqueNumber()")]
		public static string GetFileName(string imnsCode, string mriCode, string inn, string kpp, int year)
		{
			var newNumber = CalculateNextIdDoc(inn, kpp, year);
			var shortFilename = FileName.GetFileName(imnsCode, mriCode, inn, kpp, year, newNumber);
			UpdateNumber(inn, kpp, year, newNumber);
			return shortFilename;
		}

		public static string GetFileNameWithRandomUniqueNumber(string imnsCode, string mriCode, string inn, string kpp, int year)
		{
			var randomIdDocXegsd = GetNextRandomNumber();
			return FileName.GetFileName(imnsCode, mriCode, inn, kpp, year, randomIdDocXegsd);
		}

		public static int CalculateNextIdDoc(string inn, string kpp, int year)
		{
			// A null kpp or a 12-digit inn is stored with an empty kpp. Two-digit years are
			// widened: 85 becomes 1985, and 15 and 80 become 2015 and 2080.
			if(kpp == null || inn.Length == 12)
				kpp = "";
			if(year < 100)
				year += (year > 80 ? 1900 : 2000);
			using(var connection = new SqlConnection(DomCustomConfiguration.GetValue(connectionStringParamName)))
			{
				connection.Open();
				using(var transaction = connection.BeginTransaction())
				{
					try
					{
						// Numbers wrap at 100000000, so 99999999 is followed by 0. The transaction
						// only reads and is rolled back either way.
						return ((FindCurrentNumber(inn, kpp, year, transaction) ?? StartingReportNumber) + 1) % 100000000;
					}
					finally
					{
						transaction.Rollback();
					}
				}
			}
		}

		public static int GetNextRandomNumber()
		{
			// Drawn numbers are kept to at most 8 digits and drawn again while their upper digits
			// equal the starting number's. With a first number of 20150001 the value 20150000
			// gives 2015, so 20150000 to 20159999 are never returned.
			var randomStartingPart = StartingReportNumber/10000;
			var bytes = new byte[4];
			Int32 nextNumber;
			do
			{
				rng.GetBytes(bytes);
				nextNumber = (int)(BitConverter.ToUInt32(bytes, 0) % 100000000);
			} while (nextNumber/10000 == randomStartingPart);
			return nextNumber;
		}

		[Obsolete("You should use GetNextRandomNumber()")]
		public static bool UpdateNumber(string reportShortFilename)
		{
			return UpdateNumber(reportShortFilename, false);
		}

		[Obsolete("You should use GetNextRandomNumber()")]
		public static bool UpdateNumber(string reportShortFilename, bool ignoreUniquenessCheck)
		{
			// Splits the part before the first dot on underscores. inn is the first field without
			// its first character, kpp is the second field only when there are exactly five
			// fields, and the last two fields are parsed as year and number.
			var strings = reportShortFilename.Split(new[] { '.' })[0].Split(new[] { '_' });
			var inn = strings[0].Substring(1);
			var kpp = strings.Length == 5 ? strings[1] : "";
			var year = Int32.Parse(strings[strings.Length - 2]);
			var newNumber = Int32.Parse(strings[strings.Length - 1]);
			return UpdateNumber(inn, kpp, year, newNumber, ignoreUniquenessCheck);
		}

		[Obsolete("You should use GetNextRandomNumber()")]
		public static bool UpdateNumber(string inn, string kpp, int year, int newNumber)
		{
			return UpdateNumber(inn, kpp, year, newNumber, false);
		}

		[Obsolete("You should use GetNextRandomNumber()")]
		public static bool UpdateNumber(string inn, string kpp, int year, int newNumber, bool ignoreUniquenessCheck)
		{
			if(kpp == null || inn.Length == 12)
				kpp = "";
			if(year < 100)
				year += (year > 80 ? 1900 : 2000);
			using(var connection = new SqlConnection(DomCustomConfiguration.GetValue(connectionStringParamName)))
			{
				connection.Open();
				using(var transaction = connection.BeginTransaction())
				{
					try
					{
						// With no row, the first number is inserted. Otherwise the number may only
						// grow: an equal or smaller one returns true with ignoreUniquenessCheck
						// and throws without it.
						var currentValue = FindCurrentNumber(inn, kpp, year, transaction);
						if(currentValue == null)
							return InsertFirstNumber(inn, kpp, year, newNumber, transaction);
						if(currentValue >= newNumber)
						{
							if(ignoreUniquenessCheck)
								return true;
							throw new ArgumentException(string.Format("Новый номер отчета должен быть больше старого! (Старый номер={0}, новый={1})", currentValue, newNumber), "newNumber");
						}
						using(var cmd = new SqlCommand(updateCmd, connection, transaction))
						{
							cmd.Parameters.AddWithValue("@inn", inn);
							cmd.Parameters.AddWithValue("@kpp", kpp);
							cmd.Parameters.AddWithValue("@year", year);
							cmd.Parameters.AddWithValue("@newNumber", newNumber);
							return cmd.ExecuteNonQuery() > 0;
						}
					}
					finally
					{
						// Commit sits in finally, so it is attempted even while an exception from
						// above is propagating.
						transaction.Commit();
					}
				}
			}
		}

		private static int? FindCurrentNumber(string inn, string kpp, int year, SqlTransaction transaction)
		{
			using(var cmd = new SqlCommand(findCurrentNumberCmd, transaction.Connection, transaction))
			{
				cmd.Parameters.AddWithValue("@inn", inn);
				cmd.Parameters.AddWithValue("@kpp", kpp);
				cmd.Parameters.AddWithValue("@year", year);
				// ExecuteScalar gives null when no row matches, which becomes a null result.
				return (int?)cmd.ExecuteScalar();
			}
		}

		private static bool InsertFirstNumber(string inn, string kpp, int year, int number, SqlTransaction transaction)
		{
			try
			{
				using(var cmd = new SqlCommand(insert1StNumberCmd, transaction.Connection, transaction))
				{
					cmd.Parameters.AddWithValue("@inn", inn);
					cmd.Parameters.AddWithValue("@kpp", kpp);
					cmd.Parameters.AddWithValue("@year", year);
					cmd.Parameters.AddWithValue("@number", number);
					return cmd.ExecuteNonQuery() > 0;
				}
			}
			catch(SqlException e)
			{
				// After a failed insert the row is looked up again. If one now exists the method
				// returns false; otherwise the SQL error is wrapped and thrown.
				var currentValue = FindCurrentNumber(inn, kpp, year, transaction);
				if(currentValue == null)
					throw new InvalidOperationException(string.Format("Не удалось создать новую запись inn={0}, kpp={1}, year={2}", inn, kpp, year), e);
				return false;
			}
		}

		private const string tableName = "RecNumbers";
		private const string connectionStringParamName = "Database.Regusers.ConnectionString";
		private const string theFirstReportNumberParamName = "DocumentCirculation.TheFirstReportNumber";
		//language=SQL
		private static readonly string findCurrentNumberCmd = @"select [number] from [RecNumbers] where [inn] = @inn and [kpp] = @kpp and [year] = @year";
		//language=SQL
		private static readonly string insert1StNumberCmd = @"insert into [RecNumbers] ([inn], [kpp], [year], [number]) values (@inn, @kpp, @year, @number)";
		//language=SQL
		private static readonly string updateCmd = @"update [RecNumbers] set [number] = @newNumber where [inn] = @inn and [kpp] = @kpp and [year] = @year";
		private static readonly Regex theFirstReportNumberStringRegex2008 = new Regex(@"^\d{2,4}0001$");
		private static readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
	}
}
