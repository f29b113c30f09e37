/*
 * Deletion event that adds nothing to the shared resource event fields.
 */
namespace TelnoVik.Talk.Resources.Events
{
    public class ResourceDeletedEvent : ResourceEvent
    {
    }
}
