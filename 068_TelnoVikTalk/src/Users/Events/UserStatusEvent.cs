/*
 * Event message carrying a user's new status, the domain, key and id that identify them, and when
 * it changed.
 */
using System;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Events
{
    public record UserStatusEvent
    {
        public string DomainId { get; set; } = null!;
        public string UserKey { get; set; } = null!;
        public string UserId { get; set; } = null!;
        public UserStatus Status { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
