/*
 * Checks unsigned decimal text against integral and fractional lengths taken from a schema node;
 * unlike Decimal2Type, it does not accept a leading minus sign.
 */
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class DecimalType : AtomType
    {
        private readonly int integralPartLength;
        private readonly int fractionalPartLength;

        public DecimalType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
            integralPartLength = schemaTreeNode.IntegralPartLength;
            fractionalPartLength = schemaTreeNode.FractionalPartLength;
        }

        protected override string TypeSpecificDefaultValue
        {
            // "0" matches either pattern, so a required field's default passes its own check.
            get { return 0.ToString(); }
        }

        protected override CheckResult CheckValue(string value)
        {
            // With fractional length 0 only whole numbers match; e.g. integral length 3 gives
            // ^\d{1,3}$, so "999" passes while "1000" and "1.0" fail.
            string pattern = fractionalPartLength != 0
                                 ? string.Format(@"^\d{{1,{0}}}(\.\d{{{1}}})?$", integralPartLength,
                                                 fractionalPartLength)
                                 : string.Format(@"^\d{{1,{0}}}$", integralPartLength);


            if (!MatchRegExp(value, pattern))
            {
                return new CheckResult("Значение не соответствует формату", ErrorLevel.Error);
            }
            return new CheckResult();
        }
    }
}
