namespace TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

public enum TranscoderAudioSourceType
{
    /// <summary>
    /// Unknown is value 0, so default-initialized fields read as Unknown.
    /// </summary>
    Unknown,
    G722,
    G729,
    PCMA, /* AKA: pcma, g711a */
    PCMU /* AKA: pcmu, g711u */
}
