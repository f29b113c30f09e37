/*
 * Two ways to pick a display resolution: favour frame rate or favour resolution.
 */
namespace TelnoVik.Talk.Sip.Common.Codecs;

public enum DisplayResolutionPickerStrategy
{
    BestFps,
    BestResolution,
}
