/*
 * Location details for a member session, held as four settable strings.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class UserGeoInfo
    {
        public string Ip { get; set; }

        public string Region { get; set; }

        public string City { get; set; }

        public string Country { get; set; }
    }
}
