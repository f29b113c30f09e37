/*
 * Gathers the room URL, relay key, display resolution and sign-in token key that RelayTasksService
 * builds from a RelayTask.
 */
using TelnoVik.Talk.Broadcasting.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

public class StartRelayParams
{
    public StartRelayParams(
        string relayUrl,
        string relayKey,
        DisplayResolution displayResolution,
        string signInToken)
    {
        RelayUrl = relayUrl;
        RelayKey = relayKey;
        DisplayResolution = displayResolution;
        SignInToken = signInToken;
    }

    public DisplayResolution DisplayResolution { get; set; }
    public string RelayKey { get; set; }
    public string RelayUrl { get; set; }
    public string SignInToken { get; set; }
}
