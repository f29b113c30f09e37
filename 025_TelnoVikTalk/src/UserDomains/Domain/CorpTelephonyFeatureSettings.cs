/*
 * Holds corporate telephony flags, whether the PBX is on-premises, the outgoing PBX address, an
 * EnableSetNumberFrom switch and optional conference audio tuning. The default is unavailable and
 * disabled. Modify sets Enabled, on-premises and address together. EnableSetNumberFrom and
 * ConferenceOptions change only by assignment, and ConferenceOptions stays null until then. Each
 * tuning value in CorpTelephonyConferenceOptions is nullable, so it can be left unset.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class CorpTelephonyFeatureSettings : FeatureSettings
{
    internal CorpTelephonyFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public bool IsOnPrem { get; set; }
    public string OutgoingPbxAddress { get; set; }
    public bool EnableSetNumberFrom { get; set; }

    public CorpTelephonyConferenceOptions ConferenceOptions { get; set; }

    public static CorpTelephonyFeatureSettings Create(bool available, bool enabled)
        => new(available, enabled);

    public void Modify(bool enabled, bool isOnPrem, string outgoingPbxAddress)
    {
        Enabled = enabled;
        IsOnPrem = isOnPrem;
        OutgoingPbxAddress = outgoingPbxAddress;
    }

    public static CorpTelephonyFeatureSettings CreateDefault()
        => new(false, false);
}

public class CorpTelephonyConferenceOptions
{
    public int? JitterBufferSizeMs { get; set; }
    public decimal? AudioTranscoderGainFactor { get; set; }
    public bool? DisableTranscodingForSameCodecs { get; set; }
    public bool? ReceiveAudioSkipPacketsIfNoVoice { get; set; }
}
