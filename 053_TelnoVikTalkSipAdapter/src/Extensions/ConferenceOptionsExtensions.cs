/*
 * Turns conference options into the conference tool's options. Each setting is taken from the
 * request first, then from the adapter configuration, then from the built-in defaults. Options in
 * the API dial form are first copied into the client request form, so both forms go through the
 * same fallback chain.
 */
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;
using TelnoVik.Talk.SipAdapter.Configuration;

using ApiConferenceOptions = TelnoVik.Talk.Api.Entities.Dial.ConferenceOptions;

namespace TelnoVik.Talk.SipAdapter.Extensions;

public static class ConferenceOptionsExtensions
{
    /// <summary>
    /// A null API options object becomes a null request, so every setting then falls through to the
    /// configuration or the defaults.
    /// </summary>
    public static ConferenceOptions ToConferenceOptions(this ApiConferenceOptions domain, SipAdapterConfiguration config)
    {
        return domain.ToSipAdapterApiConferenceOptions().ToConferenceOptions(config);
    }

    public static ConferenceOptions ToConferenceOptions(this Client.Entities.Request.ConferenceOptions domain, SipAdapterConfiguration config)
    {
        // For each setting, the first non-null value wins. For example, if the request has no
        // JitterBufferSizeMs and the configuration has 60, the result is 60; if both are null, the
        // value from ConferenceOptions.Default() is used. A null domain object acts like a request
        // with every field null.
        var defaultConfig = ConferenceOptions.Default();
        return new ConferenceOptions
        {
            JitterBufferSizeMs = domain?.JitterBufferSizeMs ?? config.JitterBufferSizeMs ?? defaultConfig.JitterBufferSizeMs,
            AudioTranscoderOptions = new AudioTranscoderOptions
            {
                GainFactor = domain?.AudioTranscoderGainFactor ?? config.AudioTranscoding?.GainFactor ?? defaultConfig.AudioTranscoderOptions?.GainFactor,
                DisableTranscodingForSameCodecs = domain?.DisableTranscodingForSameCodecs ?? config.AudioTranscoding?.DisableTranscodingForSameCodecs ?? defaultConfig.AudioTranscoderOptions.DisableTranscodingForSameCodecs,
            },
            ReceiveAudioOptions = new ReceiveAudioOptions
            {
                SkipPacketsIfNoVoice = domain?.ReceiveAudioSkipPacketsIfNoVoice ?? config.ReceiveAudio?.SkipPacketsIfNoVoice ?? defaultConfig.ReceiveAudioOptions.SkipPacketsIfNoVoice,
            },
        };
    }

    private static Client.Entities.Request.ConferenceOptions? ToSipAdapterApiConferenceOptions(this ApiConferenceOptions? conferenceOptions)
    {
        // Returning null, rather than an object with all fields null, tells the caller that no
        // options were given; both cases lead to the same fallbacks.
        if (conferenceOptions == null)
            return null;

        return new Client.Entities.Request.ConferenceOptions
        {
            JitterBufferSizeMs = conferenceOptions?.JitterBufferSizeMs,
            AudioTranscoderGainFactor = conferenceOptions?.AudioTranscoderGainFactor,
            DisableTranscodingForSameCodecs = conferenceOptions?.DisableTranscodingForSameCodecs,
            ReceiveAudioSkipPacketsIfNoVoice = conferenceOptions?.ReceiveAudioSkipPacketsIfNoVoice,
        };
    }
}
