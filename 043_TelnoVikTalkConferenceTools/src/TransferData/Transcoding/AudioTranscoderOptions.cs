namespace TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

public class AudioTranscoderOptions
{
    /// <summary>
    /// Volume factor applied to the decoded audio; null leaves the volume as it is.
    /// </summary>
    public decimal? GainFactor { get; set; }

    /// <summary>
    /// When source and target use the same codec, clock rate and channels, the audio is passed on
    /// undecoded (and no gain is applied).
    /// </summary>
    public bool DisableTranscodingForSameCodecs { get; set; }
}
