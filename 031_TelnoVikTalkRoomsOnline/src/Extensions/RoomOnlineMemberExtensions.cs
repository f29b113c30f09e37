/*
 * Query filters that narrow RoomOnlineMember queries by recent activity and by the IsStream flag,
 * plus a conversion from a member to its RoomOnlineMemberKey.
 */
using MongoDB.Driver;

using System.Linq.Expressions;

namespace TelnoVik.Talk.Rooms.Online.Extensions
{
    public static class RoomOnlineMemberExtensions
    {
        internal static IQueryable<RoomOnlineMember> OnlyActive(this IQueryable<RoomOnlineMember> query)
        {
            // The cutoff is computed once per call in UTC. With an ExpirationPeriod of 2 minutes
            // at 12:00, members whose ActivityDate is 11:58 or later are kept.
            var expirationTime = DateTime.UtcNow.Add(-RoomOnlineMemberSession.ExpirationPeriod);
            return query.Where(member => member.ActivityDate >= expirationTime);
        }

        internal static IQueryable<RoomOnlineMember> ByStream(this IQueryable<RoomOnlineMember> query)
        {
            return query.Where(member => member.IsStream);
        }

        /// <summary>
        /// Complement of ByStream: it keeps every member whose IsStream is false.
        /// </summary>
        internal static IQueryable<RoomOnlineMember> ByVks(this IQueryable<RoomOnlineMember> query)
        {
            return query.Where(member => !member.IsStream);
        }

        public static RoomOnlineMemberKey ToRoomOnlineMemberKey(this RoomOnlineMember member)
        {
            // The user part of the key comes from member.User, so that property must be set.
            return new RoomOnlineMemberKey(member.DomainId, member.RoomName, member.User.UserKey, member.User.AnonymousId);
        }
    }
}
