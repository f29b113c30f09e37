/*
 * Carries only a DomainId, with no details of what changed.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class UserDomainAddressChanged
    {
        public string DomainId { get; set; }
    }
}
