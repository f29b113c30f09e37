/*
 * Checks that a value is exactly Length digits, where Length comes from the TypeDescription.
 */
using TelnoVik.LIT.DOM.FastChecker;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class DigitCodeType : AtomType
    {
        private readonly int length;

        public DigitCodeType(TypeDescription typeDescription)
            : base(typeDescription)
        {
            length = typeDescription.Length;
        }

        protected override CheckResult CheckValue(string value)
        {
            // For example, Length 4 gives ^\d{4}$: "0123" passes, while "123" and "12345" fail;
            // leading zeros count as digits.
            string pattern = string.Format(@"^\d{{{0}}}$", length);

            if (!MatchRegExp(value, pattern))
            {
                return new CheckResult(string.Format("Значение '{0}' не соответствует формату ({1} цифр)", value, length), ErrorLevel.Error);
            }
            return new CheckResult();
        }
    }
}
