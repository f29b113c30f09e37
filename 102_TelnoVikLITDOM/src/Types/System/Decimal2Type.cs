/*
 * Checks signed decimal text against lengths taken from a TypeDescription, building an anchored
 * pattern on each call from the integral and fractional lengths.
 */
using TelnoVik.LIT.DOM.FastChecker;


namespace TelnoVik.LIT.DOM.Types.System
{
    public class Decimal2Type : AtomType
    {
        private readonly int integralPartLength;
        private readonly int fractionalPartLength;

        public Decimal2Type(TypeDescription typeDescription)
            : base(typeDescription)
        {
            integralPartLength = typeDescription.IntegralPartLength;
            fractionalPartLength = typeDescription.FractionalPartLength;
        }

        protected override string TypeSpecificDefaultValue
        {
            get { return 0.ToString(); }
        }

        protected override CheckResult CheckValue(string value)
        {
            // Doubled braces are literal in string.Format. With lengths 15 and 2 the pattern is
            // ^\-?\d{1,15}(\.\d{2})?$, so "-12.50" and "7" pass, but "1.5" fails because a
            // fraction must have exactly two digits.
            string pattern = fractionalPartLength != 0
                                 ? string.Format(@"^\-?\d{{1,{0}}}(\.\d{{{1}}})?$", integralPartLength,
                                                 fractionalPartLength)
                                 : string.Format(@"^\-?\d{{1,{0}}}$", integralPartLength);


            if (!MatchRegExp(value, pattern))
            {
                return new CheckResult("Значение не соответствует формату", ErrorLevel.Error);
            }
            return new CheckResult();
        }
    }
}
