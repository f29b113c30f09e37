/*
 * Reports an error unless the value is exactly ten digits; the pattern is anchored at both ends,
 * so an empty value or any extra character fails.
 */
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class InnulType : AtomType
	{
		public InnulType(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		public InnulType(FastChecker.TypeDescription typeDescription)
			: base(typeDescription)
		{
		}

		protected override CheckResult CheckValue(string value)
		{
			if ( !BaseType.MatchRegExp(value, @"^\d{10}$") )
				return new CheckResult("ИНН юридического лица "+value+ " не соответствует формату (10 цифр)", ErrorLevel.Error);
			return new CheckResult();
		}
	}
}
