/*
 * Checks that a value is 11 digits and that the [ОКАТО] table has a code sharing its first 8
 * digits. The base's regular expression is not applied, and database failures count as success.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Configuration;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class OkatoType : RegularExpressionType
	{
		public OkatoType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, typesBase)
		{
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			var re = new Regex(@"^\d{11}$");
			if (!re.IsMatch(value))
				return new CheckResult("Значение кода ОКАТО " + value + " не соответствует формату (11 цифр)", ErrorLevel.Error);

			using (var sqlconnectionToLIT = new SqlConnection(DomCustomConfiguration.GetValueIfExists("Database.System.ConnectionString")))
			{
				var nonEmptyCommand = new SqlCommand("SELECT count(*) FROM [ОКАТО] WHERE KOD LIKE @value", sqlconnectionToLIT);
				// Only the first 8 digits are matched as a prefix: "12345678901" is searched as
				// "12345678%", so the last three digits are not looked up.
				nonEmptyCommand.Parameters.AddWithValue("@value", value.Substring(0, 8) + "%");
				try
				{
					sqlconnectionToLIT.Open();
					// Messages here use ErrorLevel.Error rather than the schema's configured
					// level.
					if ((int)nonEmptyCommand.ExecuteScalar() == 0)
						return new CheckResult("Значение " + value + " не было найдено в справочнике ОКАТО", ErrorLevel.Error);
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
