/*
 * States a chat message can have, stored in MongoDB by name.
 */
namespace TelnoVik.Talk.Chat.Entities;

public enum ChatMessageStatus
{
    Unknown,
    Open,
    Answered
}
