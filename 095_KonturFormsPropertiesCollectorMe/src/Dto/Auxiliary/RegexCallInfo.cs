/*
 * Pairs a name with the regular expression pattern it refers to, both stored as given.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class RegexCallInfo : IRegexCallInfo
    {
        public RegexCallInfo(string name, string pattern)
        {
            Name = name;
            Pattern = pattern;
        }
        public string Name { get; }
        public string Pattern { get; }
    }
}
