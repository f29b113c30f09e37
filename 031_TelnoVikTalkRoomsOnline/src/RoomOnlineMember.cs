/*
 * Tracks one user's presence in a room as a list of sessions, each with its own last activity
 * time. Sessions enter through the constructor, AddSession or UpdateSessionActivity and leave
 * through RemoveSession. When these paths change the list, they also drop sessions idle for over
 * two minutes. ActivityDate follows the session touched last, not the latest of all sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backyard.Data;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Rooms.Online
{
    public class RoomOnlineMember : IHasPrimaryKey<string>
    {
        /// <summary>
        /// Leaves the session list empty until the Sessions setter replaces it.
        /// </summary>
        [UsedAsBsonConstructor]
        private RoomOnlineMember()
        {
        }

        /// <summary>
        /// Does no argument checks itself; Create adds the empty room name and session id checks
        /// and sets Id.
        /// </summary>
        internal RoomOnlineMember(string domainId, string roomName, UserInfo user, string sessionId, bool popup = false, bool isStream = false)
        {
            RoomName = roomName;
            User = user;
            DomainId = domainId;
            IsStream = isStream;

            AddSession(new RoomOnlineMemberSession(sessionId, popup: popup));
        }

        public string Id { get; private set; }
        public string DomainId { get; private set; }
        public string RoomName { get; private set; }
        public bool IsStream { get; private set; }
        public UserInfo User { get; private set; }
        public DateTime? ActivityDate { get; private set; }

        private List<RoomOnlineMemberSession> _sessions = new();

        public IEnumerable<RoomOnlineMemberSession> Sessions
        {
            // Returns a copied array, so callers cannot change the list, but the elements are the
            // stored session objects and can still be mutated.
            get => _sessions.ToArray();
            set => _sessions = value.ToList();
        }

        public int SessionsCount => _sessions.Count;
        public bool HasSessions => _sessions.Count > 0;

        public int ActiveSessionsCount => _sessions.Count(s => !s.IsExpired());

        /// <summary>
        /// A session counts only if it is unexpired, not a recorder and not a popup; for example,
        /// three live sessions with one popup give a count of two.
        /// </summary>
        public IEnumerable<RoomOnlineMemberSession> ConferencingSessions => _sessions.Where(s => !s.IsExpired()
                                                                                                 && s is { IsRecorder: false, Popup: false });

        public int ConferencingSessionsCount => ConferencingSessions.Count();

        public bool HasSession(string sessionId) => _sessions.Any(s => s.Id == sessionId);

        internal void UpdateSessionActivity(string sessionId, DateTime? date = null, bool isRecorder = false, bool popup = false)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentException(nameof(sessionId));

            // The lookup goes through the copying getter, yet the session it finds is the stored
            // object, so UpdateActivity changes it in place.
            var session = Sessions.FirstOrDefault(s => s.Id == sessionId);
            if (session != null)
                session.UpdateActivity(date);
            else
            {
                // A date more than two minutes old makes this new session expired at once, so the
                // shrink below removes it while ActivityDate keeps its date.
                session = new RoomOnlineMemberSession(sessionId, date, isRecorder, popup);

                _sessions.Add(session);
            }

            ActivityDate = session.ActivityDate;

            ShrinkExpiredSessions();
        }

        public void RemoveSession(string sessionId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentException(nameof(sessionId));

            var session = _sessions.FirstOrDefault(s => s.Id == sessionId);
            if (session == null)
                return;

            _sessions.Remove(session);
            // Cleared only when this removal empties the list; if the later shrink empties it,
            // ActivityDate stays set.
            if (_sessions.Count == 0)
                ActivityDate = null;

            ShrinkExpiredSessions();
        }

        public void AddSession(string sessionId, bool popup = false)
        {
            if (!HasSession(sessionId))
                AddSession(RoomOnlineMemberSession.Create(sessionId, popup: popup));
        }

        private void AddSession(RoomOnlineMemberSession session)
        {
            _sessions.Add(session);
            ActivityDate = session.ActivityDate;

            ShrinkExpiredSessions();            
        }

        public static RoomOnlineMember Create(string domainId, string roomName, UserInfo user, string sessionId, bool popup = false, string id = null, bool isStream = false)
        {
            if (string.IsNullOrEmpty(roomName) || string.IsNullOrEmpty(sessionId))
                throw new ArgumentNullException();

            return new RoomOnlineMember(domainId, roomName, user, sessionId, popup, isStream) { Id = id };
        }

        private void ShrinkExpiredSessions()
        {
            // Walks backwards so RemoveAt does not shift entries not yet checked.
            for (var i = _sessions.Count - 1; i >= 0; i--)
                if (_sessions[i].IsExpired())
                    _sessions.RemoveAt(i);
        }
    }
}
