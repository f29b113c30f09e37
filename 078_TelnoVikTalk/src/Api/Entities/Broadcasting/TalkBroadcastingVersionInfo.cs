/*
 * Holds a previous and a current recorder version, compared by value.
 */
using TelnoVik.Talk.Broadcasting;

namespace TelnoVik.Talk.Api.Entities.Broadcasting;

public record TalkBroadcastingVersionInfo(TalkRecorderVersion PreviousVersion, TalkRecorderVersion CurrentVersion)
{
}
