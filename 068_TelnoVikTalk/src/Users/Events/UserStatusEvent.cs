using System;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Events
{
    /// <summary>
    /// Published after a status change; Timestamp is in UTC.
    /// </summary>
    public record UserStatusEvent
    {
        public string DomainId { get; set; } = null!;
        public string UserKey { get; set; } = null!;
        public string UserId { get; set; } = null!;
        public UserStatus Status { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
