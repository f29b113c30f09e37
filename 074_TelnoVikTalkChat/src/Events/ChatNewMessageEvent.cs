/*
 * Event describing a newly posted chat message: where it lives (domain, room, channel), who posted
 * it, its text, its thread parent, its status and any attachments or poll.
 */
using System;

using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat.Events
{
    public class ChatNewMessageEvent
    {
        public string RoomName { get; set; }
        public string MessageId { get; set; }
        public string SessionId { get; set; }
        public string UserId { get; set; }
        public DateTime Timestamp { get; set; }
        public string DomainId { get; set; }
        public string ChannelId { get; set; }
        public string Text { get; set; }
        public string ParentId { get; set; }
        public bool IsTrustedAnswer { get; set; }
        public ChatMessageStatus Status { get; set; }
        public int RepliesCount { get; set; }
        /// <summary>
        /// Snapshot of the message being answered, kept apart from this message's author in
        /// CreatedBy.
        /// </summary>
        public ChatEventReplayInfo ReplyBy { get; set; }
        public ChatTransferableUserInfo CreatedBy { get; set; }
        /// <summary>
        /// An array, so one event can carry several files.
        /// </summary>
        public ChatFileAttachment[] Attachment { get; set; }
        public ChatPollAttachment Poll { get; set; }
    }
}
