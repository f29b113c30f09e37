/*
 * Holds the conference settings. Validate rejects only a jitter buffer size of zero or less, and
 * Default gives 200 ms with default transcoder and receive-audio options.
 */
using System;
using TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

namespace TelnoVik.Talk.ConferenceTools.Conference;

public class ConferenceOptions
{
    public int JitterBufferSizeMs { get; init; }
    public AudioTranscoderOptions? AudioTranscoderOptions { get; init; }
    /// <summary>
    /// Initialised to a new WebRtcOptions, so it is non-null unless set to null: video off, local
    /// tracks on.
    /// </summary>
    public WebRtcOptions WebRtcOptions { get; init; } = new();
    public ReceiveAudioOptions? ReceiveAudioOptions { get; init; }
    public string? JitsiUserJid { get; init; }

    public void Validate()
    {
        if (JitterBufferSizeMs <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(JitterBufferSizeMs), JitterBufferSizeMs, $"Размер JitterBuffer должен быть больше 0");
        }
    }

    public static ConferenceOptions Default()
    {
        return new ConferenceOptions
        {
            JitterBufferSizeMs = 200,
            AudioTranscoderOptions = new AudioTranscoderOptions(),
            ReceiveAudioOptions = new ReceiveAudioOptions(),
        };
    }
}
