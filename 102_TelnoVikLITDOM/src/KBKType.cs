/*
 * Type for 20-digit codes, checked against two tables through the connection string configured as
 * Database.System.ConnectionString. A match in the КНД_КБК table for this schema's КНД passes, and
 * a match found only in the full КБК table is a warning. No match is an error, while SqlException
 * and InvalidOperationException count as success.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Configuration;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class KBKType : MeaninglessAbstractClassImplementor
	{
		private const string fullDictionary = "КБК";
		private const string filteredDictionary = "КНД_КБК";
		private readonly string кнд;

		public KBKType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode)
		{
			// The КНД taken here narrows the filtered lookup to rows for this schema's КНД value.
			if (schemaTreeNode.Schema != null)
				кнд = schemaTreeNode.Schema.КНД;
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			// The inherited check runs first, and any failure it reports is returned as is.
			CheckResult result = base.EmptylessAllowValue(value);
			if (!result.Succeeded)
				return result;
			if (!CheckFormat(value))
				return new CheckResult("Значение '{0}' не соответствует формату", value, ErrorLevel.Error);
			using (var connectionToLit = new SqlConnection(DomCustomConfiguration.GetValueIfExists("Database.System.ConnectionString")))
				try
				{
					connectionToLit.Open();
					// The filtered table is queried first, so a code listed for this КНД passes
					// without the warning the full table would give.
					if (FindInSubdictionary(value, connectionToLit))
						return CheckResult.Success;
					if (FindInSuperdictionary(value, connectionToLit))
						return new CheckResult("Значение не найдено в справочнике КБК для данной формы, но найдено в общем справочнике КБК", value, ErrorLevel.Warning);
				}
				catch (SqlException)
				{
					return new CheckResult();
					//Если словаря вида "<tableName> (system)" существует, это наверное значит, что отключено соединение с этими словарями. 
					//Ничего не аним и возвращаем Success
				}
				catch (InvalidOperationException)
				{
					// InvalidOperationException, which Open throws when no connection string is
					// set, is also treated as success.
					return new CheckResult();
				}
			return new CheckResult("Значение не найдено в справочнике КБК", value, ErrorLevel.Error);
		}

		private bool FindInSuperdictionary(string кбк, SqlConnection openedConnection)
		{
			SqlCommand sqlCommand = openedConnection.CreateCommand();
			sqlCommand.CommandText = String.Format("select count(*) from [{0}] where code = @кбк", fullDictionary);
			sqlCommand.Parameters.Add("@кбк", SqlDbType.Char, 20).Value = кбк;
			return (int)sqlCommand.ExecuteScalar() != 0;
		}

		private bool FindInSubdictionary(string кбк, SqlConnection openedConnection)
		{
			SqlCommand sqlCommand = openedConnection.CreateCommand();
			// The parameters are fixed-length char values: 20 characters for the code and 7 for
			// the КНД.
			sqlCommand.CommandText = String.Format("select count(*) from [{0}] where кбк = @кбк and кнд = @кнд", filteredDictionary);
			sqlCommand.Parameters.Add("@кбк", SqlDbType.Char, 20).Value = кбк;
			sqlCommand.Parameters.Add("@кнд", SqlDbType.Char, 7).Value = кнд;
			return (int)sqlCommand.ExecuteScalar() != 0;
		}

		private bool CheckFormat(string value)
		{
			var re = new Regex(@"^\d{20}$");
			return re.IsMatch(value);
		}
	}
}
