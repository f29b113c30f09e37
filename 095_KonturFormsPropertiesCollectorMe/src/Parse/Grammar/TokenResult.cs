/*
 * One step of a parsed path: a name plus an optional filter and collation. Star and end tokens
 * carry neither.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    internal class TokenResult
    {
        public TokenResult(string name, FilterResult filter, CollationResult collation)
        {
            Name = name;
            Filter = filter;
            Collation = collation;
        }

        public string Name { get; }
        public FilterResult Filter { get; }
        public CollationResult Collation { get; }
    }
}
