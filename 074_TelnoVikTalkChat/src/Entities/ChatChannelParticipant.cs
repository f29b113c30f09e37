/*
 * A channel member is either a registered user or an anonymous one.
 */
namespace TelnoVik.Talk.Chat.Entities
{
    public record ChatChannelParticipant(
        string UserId,
        string AnonymousId,
        string AnonymousName
    )
    {
        /// <summary>
        /// Only a null UserId counts as anonymous here; an empty string does not.
        /// </summary>
        public bool IsAnonymous() => UserId == null;
    }
}
