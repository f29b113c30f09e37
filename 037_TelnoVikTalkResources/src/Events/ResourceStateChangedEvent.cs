/*
 * State-change event with settable title and room name, both defaulting empty.
 */
namespace TelnoVik.Talk.Resources.Events
{
    public class ResourceStateChangedEvent : ResourceEvent
    {
        public string ResourceTitle { get; set; } = string.Empty;
        public string RoomName { get; set; } = string.Empty;
    }
}
