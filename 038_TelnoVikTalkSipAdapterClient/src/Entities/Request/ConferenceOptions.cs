/*
 * Optional audio tuning settings for a conference; each property is nullable, so null leaves it
 * unset.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Entities.Request;

public class ConferenceOptions
{
    public int? JitterBufferSizeMs { get; set; }
    public decimal? AudioTranscoderGainFactor { get; set; }
    public bool? DisableTranscodingForSameCodecs { get; set; }
    public bool? ReceiveAudioSkipPacketsIfNoVoice { get; set; }
}
