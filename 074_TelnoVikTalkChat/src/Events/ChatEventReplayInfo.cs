/*
 * Message snapshot used as ChatNewMessageEvent.ReplyBy: text, client id, author and removed flag.
 */
namespace TelnoVik.Talk.Chat.Events
{
    public class ChatEventReplayInfo
    {
        public string Text { get; set; }
        public string ClientId { get; set; }
        public ChatTransferableUserInfo CreatedBy { get; set; }
        public bool Removed { get; set; }
    }
}
