namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
	/// <summary>
	/// Токен внутреннего текста
	/// </summary>
    internal class InnerTextToken : Token
    {
        /// <summary>
        /// The value is the whole inner-text marker as written in the path.
        /// </summary>
        public InnerTextToken(string value) : base(value)
        {
        }
    }
}
