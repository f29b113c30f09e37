/*
 * Response to a status state update, carrying a presence status.
 */
namespace Talk.Platform.EventBus.Api.Models.Presence
{
    public class PresenceStatusStateUpdateResponse
    {
        public PresenceStatus Status { get; init; }
    }
}
