/*
 * Suggestion query: parent KLADR code, text prefix, strictness flag, desired address levels and
 * optional limit, plus inherited Version.
 */
namespace Portal.Addresses
{
    public class SuggestRequest : RequestWithVersion
    {
        public string ParentKladr { get; set; }

        public string Prefix { get; set; }

        public bool StrictSubordination { get; set; }

        public AddressObjectLevel[] DesiredAoLevels { get; set; }

        public int? Limit { get; set; }
    }
}
