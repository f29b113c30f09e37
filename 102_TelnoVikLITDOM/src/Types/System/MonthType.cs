/*
 * Checks that a month value has exactly two digits and lies between 01 and 12.
 */
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class MonthType : AtomType
	{
		public MonthType(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		protected override CheckResult CheckValue(string value)
		{
			if ( !MatchRegExp(value, @"^\d{2}$") )
				return new CheckResult("Значение месяца не соответствует формату", ErrorLevel.Error);
			// The pattern check above guarantees that parsing succeeds; "00" and "13" are rejected
			// here.
			if ( int.Parse(value) < 1 || int.Parse(value) > 12 )
				return new CheckResult("Значение должно быть корректным номером месяца", ErrorLevel.Error);
			return new CheckResult();
		}
	}
}
