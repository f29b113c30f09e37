/*
 * An immutable pair of a requisite code and its value, as produced by RequisiteParser.
 */
namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL
{
    internal class Property
    {
        public Property(string code, string value)
        {
            Code = code;
            Value = value;
        }

        public string Code { get; }
        public string Value { get; }
    }
}
