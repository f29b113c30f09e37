/*
 * Kinds of object a note link can point to.
 */
namespace TelnoVik.Talk.Notes.Enums
{
    public enum NoteLinkTargetType
    {
        Conference,
        Recording
    }
}
