/*
 * UserStatus lists a user's presence states, with Unknown as the zero default. UserStatusInfo
 * pairs a status with the user's id, domain and key.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Domain
{
    [PublicAPI]
    public enum UserStatus
    {
        Unknown = 0,
        DoNotDisturb = 1,
        InMeeting = 2,
    }

    public class UserStatusInfo
    {
        public string Id { get; init; } = default!;
        public string DomainId { get; init; } = default!;
        public string Key { get; init; } = default!;
        public UserStatus Status { get; init; }
    }
}
