/*
 * Location data for an IP address, with every property set only at initialization.
 */
namespace TelnoVik.Talk.Common
{
    public class GeoLocation
    {
        public string Ip { get; init; }
        public string Country { get; init; }
        public string Region { get; init; }
        public string City { get; init; }
        public bool IsKontur { get; init; }
    }
}
