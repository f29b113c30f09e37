/*
 * Two matching modes, Any and All; Any is the default zero value.
 */
namespace TelnoVik.Talk.ConferencesHistory.Models;

public enum AiAssistantConferenceParticipantsMatch
{
    Any,

    All,
}
