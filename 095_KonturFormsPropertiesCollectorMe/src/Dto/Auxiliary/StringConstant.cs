/*
 * Format item holding a literal piece of text, as opposed to a placeholder.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class StringConstant : IFormatItem
    {
        public StringConstant(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
