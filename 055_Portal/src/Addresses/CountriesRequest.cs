/*
 * Country lookup with optional Limit and Prefix; unlike most requests, it has no Version.
 */
namespace Portal.Addresses
{
    public class CountriesRequest
    {
        public int? Limit { get; set; }

        public string Prefix { get; set; }
    }
}
