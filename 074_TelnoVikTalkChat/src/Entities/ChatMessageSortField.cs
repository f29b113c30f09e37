/*
 * Fields by which chat message lists can be sorted; only Likes exists.
 */
namespace TelnoVik.Talk.Chat.Entities;

public enum ChatMessageSortField
{
    Likes
}
