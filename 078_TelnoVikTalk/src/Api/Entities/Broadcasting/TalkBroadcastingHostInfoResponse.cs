/*
 * Lists broadcasting hosts together with available and current MCU counts.
 */
namespace TelnoVik.Talk.Api.Entities.Broadcasting;

public record TalkBroadcastingHostInfoResponse
{
    public required TalkBroadcastingHostInfo[] Hosts { get; init; }
    public int AvailableMcuCount { get; init; }
    public int CurrentMcuCount { get; init; }
}
