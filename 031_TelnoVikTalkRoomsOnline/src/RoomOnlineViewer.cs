/*
 * Entity for a stream viewer in a room, stored in MongoDB and keyed by a string Id. Create builds
 * a new viewer and stamps entry, activity and last-seen times with local time, keeping session and
 * geo data. The internal constructor rebuilds a viewer from given activity and last-seen dates,
 * without session or geo data. ViewerKey identifies the viewer by anonymous id or user id, and
 * ResetActivityDate clears the activity stamp.
 */
using Backyard.Data;

using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Rooms.Online
{
    public class RoomOnlineViewer : IHasPrimaryKey<string>
    {
        [UsedAsBsonConstructor]
        private RoomOnlineViewer() // For mongo driver
        {
        }

        public string Id { get; private set; }

        public string DomainId { get; private set; }

        public string RoomName { get; private set; }

        public UserInfo User { get; private set; } = null!;

        public DateTime? ActivityDate { get; private set; }

        public DateTime LastSeenDate { get; private set; }

        public DateTime? EntryDate { get; private set; }

        public string? SessionId { get; private set; }

        public string ViewerKey { get; set; } = null!;

        public string? StreamKey { get; set; }

        public UserGeoInfo GeoInfo { get; private set; }

        /// <summary>
        /// After this call ActivityDate is null, while EntryDate and LastSeenDate keep their
        /// values.
        /// </summary>
        public void ResetActivityDate()
        {
            ActivityDate = null;
        }

        private RoomOnlineViewer(
            string domainId,
            string roomName,
            UserInfo user,
            UserGeoInfo geoInfo,
            string sessionId,
            string? streamKey)
        {
            DomainId = domainId;
            RoomName = roomName;
            User = user;
            SessionId = sessionId;
            EntryDate = DateTime.Now;
            ActivityDate = DateTime.Now;
            // For an anonymous user with AnonymousId "a1" the key is "a1"; for any other user it
            // is UserId.
            ViewerKey = user.IsAnonymous ? user.AnonymousId : user.UserId;
            StreamKey = streamKey;
            LastSeenDate = DateTime.Now;
            GeoInfo = geoInfo;
        }

        internal RoomOnlineViewer(
            string domainId,
            string roomName,
            UserInfo user,
            DateTime? activityDate,
            DateTime lastSeenDate,
            string? streamKey)
        {
            DomainId = domainId;
            RoomName = roomName;
            User = user;
            ActivityDate = DateTime.Now;
            ViewerKey = user.IsAnonymous ? user.AnonymousId : user.UserId;
            EntryDate = DateTime.Now;
            // ActivityDate ends up as the activityDate argument, which may be null. SessionId and
            // GeoInfo are not set by this constructor.
            ActivityDate = activityDate;
            LastSeenDate = lastSeenDate;
            StreamKey = streamKey;
        }

        /// <summary>
        /// Public entry point for new viewers, since the constructor it calls is private.
        /// </summary>
        public static RoomOnlineViewer Create(string domainId,
            string roomName,
            UserInfo user,
            UserGeoInfo geoInfo,
            string sessionId,
            string streamKey)
        {
            return new RoomOnlineViewer(domainId, roomName, user, geoInfo, sessionId, streamKey);
        }
    }

    /// <summary>
    /// Viewer count for one domain, room and optional stream key; this is the item type returned by
    /// GetViewersStatistics.
    /// </summary>
    public class RoomOnlineViewerStatistic
    {
        public string RoomName { get; set; }
        public string DomainId { get; set; }
        public string? StreamKey { get; set; }
        public int ViewersCount { get; set; }
    }
}
