/*
 * Holds one session's last activity time and flags; the session expires when more than two minutes
 * pass after that time without another UpdateActivity call.
 */
using System;

using TelnoVik.Talk.Common.Date;

namespace TelnoVik.Talk.Rooms.Online
{
    public class RoomOnlineMemberSession
    {
        public static readonly TimeSpan ExpirationPeriod = TimeSpan.FromMinutes(2);

        internal RoomOnlineMemberSession(string sessionId)
            : this(sessionId, null, false, false)
        {
        }

        internal RoomOnlineMemberSession(string sessionId, DateTime? activityDate = null, bool isRecorder = false, bool popup = false)
        {
            Id = sessionId;

            UpdateActivity(activityDate);

            IsRecorder = isRecorder;
            Popup = popup;
        }

        public string Id { get; private set; }
        public DateTime ActivityDate { get; private set; }
        public bool Popup { get; set; }
        public bool IsRecorder { get; set; }

        internal void UpdateActivity(DateTime? date = null)
        {
            // A null date means the current UTC time; either value goes through Round with a
            // five-second span before it is stored.
            ActivityDate = (date ?? DateTime.UtcNow).Round(TimeSpan.FromSeconds(5));
        }

        public static RoomOnlineMemberSession Create(string sessionId, DateTime? activityDate = null, bool popup = false)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentException(nameof(sessionId));

            // IsRecorder starts false here; it can only be set through the internal constructor or
            // its property.
            return new RoomOnlineMemberSession(sessionId, activityDate, false, popup);
        }

        public bool IsExpired()
        {
            var expirationTime = ActivityDate.Add(ExpirationPeriod);
            // The comparison is strict: with activity at 10:00:00, the session is still live at
            // exactly 10:02:00 and expired just after.
            return DateTime.UtcNow > expirationTime;
        }
    }    
}
