/*
 * Takes RTP packets from several sources, feeds them to a jitter-buffer mixer, and each time that
 * mixer reports a batch of per-source PCM payloads, mixes them into one PCM buffer and encodes one
 * 20 ms Opus frame. The result is raised through OnMediaReady as the frame's duration in RTP units
 * plus the encoded bytes. The constructor builds the mixer, the encoder and the jitter buffer and
 * only then calls Init, which subscribes to the jitter buffer, so these fields must exist before
 * Init runs. Failures inside the handler are logged and not rethrown.
 */
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using TelnoVik.Talk.ConferenceTools.Extensions;
using TelnoVik.Talk.ConferenceTools.TransferData.Decoder;
using TelnoVik.Talk.ConferenceTools.TransferData.Mixer;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public class AudioMixerConfigurator
{
    /// <summary>
    /// The clock rate and channel count configure both the Opus encoder and the frame size, and the
    /// clock rate also configures the jitter buffer.
    /// </summary>
    public AudioMixerConfigurator(
        int clockRate,
        int channels,
        TimeSpan defaultJitterBuffer,
        IDecoderFactory decoderFactory,
        ILogger logger)
    {
        _clockRate = clockRate;
        _channels = channels;
        _logger = logger;
        _audioMixer = new SimpleAudioMixer();
        _encoder = new Concentus.Structs.OpusEncoder(_clockRate, _channels, Concentus.Enums.OpusApplication.OPUS_APPLICATION_AUDIO);

        _jitterBufferMixer = new JitterBufferMixer(_clockRate, defaultJitterBuffer, decoderFactory, _logger);

        // _frameDurationMs is a field initializer and is already 20 here; at 48000 Hz this gives
        // 48 * 20 = 960, and integer division makes 44100 Hz give 44 * 20 = 880.
        _opusFrameSize = (clockRate / 1000) * _frameDurationMs;
        // The RTP timestamp advances once per sample per channel, so one frame's duration in RTP
        // units equals its sample count (960 at 48000 Hz).
        _opusDurationRtpUnits = (uint)_opusFrameSize;

        Init();
    }

    /// <summary>
    /// Arguments are the frame duration in RTP units and the encoded Opus bytes.
    /// </summary>
    public event Action<uint, byte[]> OnMediaReady;

    public void AddRtp(RTPPacket packet, RTPPacketDescription packetDescription)
    {
        // Only the clock rate is taken from the description; the jitter buffer handles ordering
        // and decoding.
        _jitterBufferMixer.AddRtp(packet, packetDescription.ClockRate);
    }

    private void Init()
    {
        // One output buffer is allocated here and reused by every invocation of the handler below.
        var resultBuffer = new byte[65536];
        _jitterBufferMixer.OnMediaReady += payloadBySources =>
                                           {
                                               try
                                               {
                                                   // An empty batch produces no output frame.
                                                   if (!payloadBySources.Any())
                                                       return;

                                                   // Sources whose pcm is null are skipped before
                                                   // mixing.
                                                   var mixedSamples = _audioMixer.MixPcmAudio(payloadBySources.Where(x => x.pcm != null).Select(x => x.pcm).ToArray());
                                                   if (mixedSamples.Length == 0)
                                                       return;

                                                   // The mix is little-endian byte pairs, so it is
                                                   // turned into samples before encoding.
                                                   var shorts = AudioUtils.BytesToShorts(mixedSamples);
                                                   // Encodes _opusFrameSize samples per channel (one
                                                   // 20 ms frame at the clock rate), so the mix must hold at
                                                   // least that many samples.
                                                   var bytes = _encoder.Encode(shorts, 0, _opusFrameSize, resultBuffer, 0, resultBuffer.Length);
                                                   // Only the bytes the encoder wrote are passed on,
                                                   // not the whole 65536-byte buffer.
                                                   var shortsBytes = resultBuffer.SubArray(0, bytes);
                                                   
                                                   OnMediaReady?.Invoke(_opusDurationRtpUnits, shortsBytes);
                                               }
                                               catch (Exception e)
                                               {
                                                   // Exceptions are logged so that one bad frame does
                                                   // not escape into the jitter buffer's event call.
                                                   _logger.LogError(e, e.Message);
                                               }
                                           };
    }

    private readonly int _clockRate;
    private readonly int _channels;
    private readonly ILogger _logger;
    private readonly int _frameDurationMs = 20;
    /// <summary>
    /// Samples per channel in one 20 ms frame at the clock rate (48 * 20 at 48000 Hz).
    /// </summary>
    private readonly int _opusFrameSize;
    private readonly Concentus.Structs.OpusEncoder _encoder;
    private readonly JitterBufferMixer _jitterBufferMixer;
    private readonly uint _opusDurationRtpUnits;
    private readonly Mixer.IAudioMixer _audioMixer;
}
