/*
 * Pairs a required main address with extra external addresses, empty by default.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserDomainAddresses
    {
        public required UserDomainAddress Address { get; init; }
        public string[] ExternalAddresses { get; init; } = [];
    }
}
