using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.ConferenceTools.TransferData;
using TelnoVik.Talk.ConferenceTools.TransferData.Encoder;
using TelnoVik.Talk.ConferenceTools.TransferData.Mixer;

namespace TelnoVik.Talk.ConferenceTools.Conference;

/// <summary>
/// Construction and the audio path from the conference to the caller: the jitter buffer decodes
/// every remote track at the conference format, the mix is encoded into the caller's format and
/// raised through OnAudioReady, one 20 ms packet at a time.
/// </summary>
public partial class Conference
{
    private const int FrameDurationMs = 20;

    public Conference(ICertificateManager certificateManager,
                      ConferenceParticipant conferenceParticipant,
                      string conferenceId,
                      string websocketUri,
                      ConferenceOptions? conferenceOptions,
                      ILogger logger)
    {
        _certificateManager = certificateManager;
        _conferenceParticipant = conferenceParticipant;
        _conferenceId = conferenceId;
        _websocketUri = websocketUri;
        _conferenceOptions = conferenceOptions ?? ConferenceOptions.Default();
        _conferenceOptions.Validate();
        _jitterBufferSize = TimeSpan.FromMilliseconds(_conferenceOptions.JitterBufferSizeMs);
        _logger = logger;
        _participantsMap = new ConcurrentDictionary<string, ConferenceParticipant>();
        _audioMixer = new SimpleAudioMixer();
    }

    private IEncoder CreateAudioFormatEncoder()
    {
        var encoder = _encoderFactory.Create(_audioFormat!.Value, _conferenceAudioFormat.ClockRate, _conferenceAudioFormat.ChannelCount);
        var durationRtpUnits = (uint)(_audioFormat.Value.RtpClockRate * FrameDurationMs / 1000);
        encoder.OnEncoded += data => OnAudioReady?.Invoke(durationRtpUnits, data);
        return encoder;
    }

    private void InitJitterBufferMixer()
    {
        _jitterBufferMixer = new JitterBufferMixer(_conferenceAudioFormat.ClockRate, _jitterBufferSize, _decoderFactory, _logger);
        _jitterBufferMixer.OnMediaReady += payloadBySources => MixAndEncode(payloadBySources);
    }
}
