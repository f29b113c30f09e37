/*
 * Base of all path tokens: a readonly string value, with ToString printing the value and the type
 * name, e.g. "row (ElementToken)".
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
	/// <summary>
	/// Токен пути
	/// </summary>
    internal abstract class Token
    {
        public readonly string Value;

        protected Token(string value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value + " (" + GetType().Name + ")";
        }
    }
}
