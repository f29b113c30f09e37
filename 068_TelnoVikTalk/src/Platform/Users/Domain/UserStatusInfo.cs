/*
 * Status snapshot for a user, with every identifier optional and set only at initialization.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class UserStatusInfo
    {
        public string? Id { get; init; }
        public string? DomainId { get; init; }
        public string? Key { get; init; }
        public UserStatus Status { get; init; }
    }
}
