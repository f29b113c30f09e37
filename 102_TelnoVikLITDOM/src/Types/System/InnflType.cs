/*
 * Reports an error unless the value is exactly twelve digits; an empty value or any extra
 * character fails the anchored pattern.
 */
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class InnflType : AtomType
	{
		public InnflType(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		public InnflType(FastChecker.TypeDescription typeDescription)
			: base(typeDescription)
		{
		}

		protected override CheckResult CheckValue(string value)
		{
			if ( !BaseType.MatchRegExp(value, @"^\d{12}$") )
				return new CheckResult("ИНН физического лица "+value+ " не соответствует формату (12 цифр)", ErrorLevel.Error);
			return new CheckResult();
		}
	}
}
