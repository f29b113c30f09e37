/*
 * Persisted chat channel record with a string primary key, holding its participants, creation and
 * activity dates, and optional message artefacts.
 */
using System;

using Backyard.Data;

using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Chat.Entities
{
    public record ChatChannel(
        string Id,
        string DomainId,
        string RoomName,
        string ChannelId,
        string ChannelKey,
        ChatChannelParticipant[] Participants,
        DateTime CreatedDate,
        DateTime? LastActivityDate = null,
        DateTime? ClosedDate = null,
        ChatChannelArtefacts Artefacts = null) : IHasPrimaryKey<string>
    {
        /// <summary>
        /// Marked as the BSON constructor; it starts Participants as an empty array rather than
        /// null.
        /// </summary>
        [UsedAsBsonConstructor]
        private ChatChannel()
            : this(null, null, null, null, null, [], default(DateTime), null, null)
        {
        }
    }
}
