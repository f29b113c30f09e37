namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    /// <summary>
    /// Токен индекса коллекции
    /// </summary>
    internal class IndexToken : Token
    {
        /// <summary>
        /// The value is the whole index text as written in the path.
        /// </summary>
        public IndexToken(string value) : base(value)
        {
        }
    }
}
