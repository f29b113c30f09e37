/*
 * Decoder kinds. Unknown is zero, the default, and Opus is the only named codec.
 */
namespace TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

public enum DecoderType
{
    Unknown = 0,
    Opus = 1,
}
