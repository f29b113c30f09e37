/*
 * Maps user data between the conference participant, session user and user info shapes. Mapping a
 * participant to a session user fills in a fallback region. ToSessionUserInfo wraps a session user
 * together with its stats id, sip number, mute state and region. The mappings to a participant and
 * from a user info carry only the key, name and avatar fields, so sip number, region and mute
 * state are lost on those paths.
 */
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.ConferenceTools.Session;

namespace TelnoVik.Talk.ConferenceTools.Extensions
{
    public static class SessionUserExtensions
    {
        public static ConferenceParticipant ToConferenceParticipant(this SessionUser sessionUser)
        {
            return new()
            {
                Key = sessionUser.Key,
                FirstName = sessionUser.FirstName,
                LastName = sessionUser.LastName,
                MiddleName = sessionUser.MiddleName,
                AvatarUrl = sessionUser.AvatarUrl,
            };
        }
        
        public static SessionUser ToSessionUser(this ConferenceParticipant participant, string defaultRegion)
        {
            // An empty or null participant region falls back to defaultRegion, so Region "" with
            // defaultRegion "eu" gives "eu".
            return new()
            {
                Key = participant.Key,
                FirstName = participant.FirstName,
                LastName = participant.LastName,
                MiddleName =  participant.MiddleName,
                AvatarUrl =  participant.AvatarUrl,
                SipNumber = participant.SipNumber,
                Region = string.IsNullOrEmpty(participant.Region) ? defaultRegion : participant.Region,
            };
        }
        
        public static SessionUserInfo ToSessionUserInfo(this SessionUser sessionUser)
        {
            // The user key also serves as StatsId. A user counts as anonymous only when both last
            // name and avatar are empty, so a first name alone still gives true.
            return new SessionUserInfo
            {
                StatsId = sessionUser.Key,
                UserInfo = new UserInfo
                {
                    Key = sessionUser.Key,
                    FirstName = sessionUser.FirstName,
                    MiddleName = sessionUser.MiddleName,
                    LastName = sessionUser.LastName,
                    AvatarUrl = sessionUser.AvatarUrl,
                    IsAnonymous = string.IsNullOrEmpty(sessionUser.LastName) && string.IsNullOrEmpty(sessionUser.AvatarUrl),
                },
                SipNumber = sessionUser.SipNumber,
                Muted = sessionUser.Muted, 
                Region = sessionUser.Region
            };
        }
        
        public static SessionUser ToSessionUser(this UserInfo userInfo)
        {
            return new()
            {
                Key = userInfo.Key,
                FirstName = userInfo.FirstName,
                MiddleName = userInfo.MiddleName,
                LastName = userInfo.LastName,
                AvatarUrl = userInfo.AvatarUrl,
            };
        }
    }
}
