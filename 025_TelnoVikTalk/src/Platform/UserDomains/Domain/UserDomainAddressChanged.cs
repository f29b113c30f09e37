/*
 * Carries just a domain id; the null! default leaves it unset until assigned.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserDomainAddressChanged
    {
        public string DomainId { get; set; } = null!;
    }
}
