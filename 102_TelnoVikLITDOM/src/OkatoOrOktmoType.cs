/*
 * Accepts an 11-digit or an 8-digit code and looks it up in the [ОКТМО] table: 11-digit values in
 * the OKATO column, 8-digit values in the KOD column. This override replaces the whole check, so
 * the regular expression and length read by the base constructor are not applied. Database
 * failures count as success.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Configuration;

namespace TelnoVik.LIT.DOM
{
	public class OkatoOrOktmoType : RegularExpressionType
	{
		public OkatoOrOktmoType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, typesBase)
		{
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			var isOkatoTemplate = new Regex(@"^\d{11}$");
			var isOktmoTemplate = new Regex(@"^\d{8}$");

			if (!isOkatoTemplate.IsMatch(value) && !isOktmoTemplate.IsMatch(value))
				return new CheckResult("Значение кода " + value + " не соответствует ни формату кода ОКАТО (11 цифр), ни формату кода ОКТМО (8 цифр)", ErrorLevel.Error);

			using (var sqlconnectionToLIT = new SqlConnection(DomCustomConfiguration.GetValueIfExists("Database.System.ConnectionString")))
			{
				var nonEmptyCommand = new SqlCommand(isOkatoTemplate.IsMatch(value) ? "SELECT count(*) FROM [ОКТМО] WHERE OKATO LIKE @value" : "SELECT count(*) FROM [ОКТМО] WHERE KOD LIKE @value", sqlconnectionToLIT);
				// The trailing % makes this a prefix match, so any stored code that starts with
				// the value counts as found. The value holds only digits, so it adds no wildcards
				// of its own.
				nonEmptyCommand.Parameters.AddWithValue("@value", value + "%");
				try
				{
					sqlconnectionToLIT.Open();
					if ((int)nonEmptyCommand.ExecuteScalar() == 0)
						return new CheckResult("Указанное значение кода " + (isOkatoTemplate.IsMatch(value) ? "ОКАТО" : "ОКТМО") + " " + value + " не было найдено в справочнике", ErrorLevel.Error);
				}
				catch (SqlException)
				{
					return new CheckResult();
					//Если словаря вида "<tableName> (system)" существует, это наверное значит, что отключено соединение с этими словарями. 
					//Ничего не аним и возвращаем Success
				}
				catch (InvalidOperationException)
				{
					return new CheckResult();
				}
			}
			return new CheckResult();
		}
	}
}
