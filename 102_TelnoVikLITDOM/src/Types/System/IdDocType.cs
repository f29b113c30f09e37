/*
 * Checks a document identifier: either 10 digits, two asterisks and 9 digits, or 12 digits and
 * nine asterisks, followed by 12 digits, for 33 characters in all.
 */
using TelnoVik.LIT.DOM.FastChecker;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class IdDocType : AtomType
    {
        public IdDocType(TypeDescription typeDescription) : base(typeDescription)
        {
        }

        protected override CheckResult CheckValue(string value)
        {
            if (MatchRegExp(value, @"^(?:(\d{10}\*{2}\d{9})|(\d{12}\*{9}))\d{12}$"))
                return new CheckResult();
            return new CheckResult("ИдДок " + value + " не соответствует формату", ErrorLevel.Error);
        }
    }
}
