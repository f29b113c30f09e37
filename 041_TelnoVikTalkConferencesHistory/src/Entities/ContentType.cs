/*
 * Kinds of conference content, numbered from one; zero matches no member.
 */
namespace TelnoVik.Talk.ConferencesHistory.Entities;

public enum ContentType
{
    Record = 1,
    Poll = 2,
    Whiteboard = 3,
    Note = 4,
}
