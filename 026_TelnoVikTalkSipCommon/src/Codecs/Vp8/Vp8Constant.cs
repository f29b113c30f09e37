/*
 * Fmtp parameter names for VP8 maximum frame rate and maximum frame size.
 */
namespace TelnoVik.Talk.Sip.Common.Codecs.Vp8;

public static class VP8Constant
{
    public const string MaxFrameRate = "max-fr";
    public const string MaxFrameSize = "max-fs";
}
