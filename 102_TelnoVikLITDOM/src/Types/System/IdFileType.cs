/*
 * Checks a file identifier with the same 21-character prefix as IdDocType but ending in 14 digits,
 * for 35 characters in all.
 */
using TelnoVik.LIT.DOM.FastChecker;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class IdFileType : AtomType
	{
        public IdFileType(TypeDescription typeDescription) : base(typeDescription)
        {
        }

        protected override CheckResult CheckValue(string value)
		{
			if (MatchRegExp(value, @"^(?:(\d{10}\*{2}\d{9})|(\d{12}\*{9}))\d{14}$"))
				return new CheckResult();

			return new CheckResult("ИдФайл " + value + " не соответствует формату", ErrorLevel.Error);
		}
	}
}
