/*
 * Audio transcoding settings bound from configuration; either property stays null when unset.
 */
namespace TelnoVik.Talk.SipAdapter.Configuration;

public class AudioTranscodingConfiguration
{
    public decimal? GainFactor { get; set; }
    public bool? DisableTranscodingForSameCodecs { get; set; }
}
