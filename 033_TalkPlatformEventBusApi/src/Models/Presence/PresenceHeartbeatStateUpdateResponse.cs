/*
 * Response for a heartbeat state update; it declares no fields.
 */
namespace Talk.Platform.EventBus.Api.Models.Presence
{
    public class PresenceHeartbeatStateUpdateResponse
    {
    }
}
