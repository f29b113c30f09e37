/*
 * Checks a code in two ways. ClientCheck only tests for exactly eleven digits, while ServerCheck
 * also looks the code up in a database table over a connection the caller has already opened. A
 * failed lookup produces a warning, not an error.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class OkatoType : DatabaseLinkedType
	{
		public OkatoType(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		public OkatoType(FastChecker.TypeDescription typeDescription)
			: base(typeDescription)
		{
		}

		protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, string value)
		{
			if ( !BaseType.MatchRegExp(value, @"^\d{11}$") )
				return BaseType.CheckResults(new CheckResult(
					"Значение кода ОКАТО " + value + " не соответствует формату (11 цифр)", ErrorLevel.Error));
			SqlCommand cmd = new SqlCommand("SELECT count(*) FROM [ОКАТО] WHERE KOD LIKE @value", openedConnection);
			// The eleven-digit check above makes Substring safe; the code passes when any KOD
			// value starts with the same first eight digits, so the last three are not compared.
			cmd.Parameters.AddWithValue("@value", value.Substring(0, 8)+"%");
			if ( (int)cmd.ExecuteScalar() == 0 )
				return BaseType.CheckResults(new CheckResult(
					"Значение "+value+" не найдено в справочнике ОКАТО", ErrorLevel.Warning));
			return BaseType.CheckResults(new CheckResult());
		}

		protected override List<CheckResult> ClientCheck(string value)
		{
			if ( !BaseType.MatchRegExp(value, @"^\d{11}$") )
				return BaseType.CheckResults(new CheckResult(
					"Значение кода ОКАТО " + value + " не соответствует формату (11 цифр)", ErrorLevel.Error));
			// A passing client check returns an empty list, while ServerCheck returns a list
			// holding one default CheckResult.
			return new List<CheckResult>();
		}
	}
}
