/*
 * Accepts nine characters: four digits, two characters that are digits or A–F in either case, then
 * three digits, for example "1234AB567". Anything else is an error.
 */
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class KppType : AtomType
	{
		public KppType(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		public KppType(FastChecker.TypeDescription typeDescription)
			: base(typeDescription)
		{
		}

		protected override CheckResult CheckValue(string value)
		{
			if ( BaseType.MatchRegExp(value, @"^\d{4}[0-9A-Fa-f]{2}\d{3}$") )
				return new CheckResult();
			return new CheckResult("КПП юридического лица "+value+ " не соответствует формату (9 цифр)", ErrorLevel.Error);
		}
	}
}
