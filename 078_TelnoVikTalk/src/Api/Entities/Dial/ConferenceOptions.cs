/*
 * Optional audio conference settings; a null property means no value was supplied for it.
 */
namespace TelnoVik.Talk.Api.Entities.Dial;

public class ConferenceOptions
{
    public int? JitterBufferSizeMs { get; set; }

    public decimal? AudioTranscoderGainFactor { get; set; }

    public bool? DisableTranscodingForSameCodecs { get; set; }

    public bool? ReceiveAudioSkipPacketsIfNoVoice { get; set; }
}
