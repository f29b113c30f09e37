/*
 * Turns RTP audio from many synchronization sources into one decoded PCM slice per source every 20
 * ms. Each SSRC gets its own AudioTrack, created on its first packet, which owns a decoder and a
 * concurrent set of packets waiting to be played. A background loop started by the constructor
 * advances a mixer timestamp by one period per tick and asks every track for the audio in that
 * timestamp window. Each track maps the mixer window onto its own RTP timestamps through an anchor
 * pair and a clock-rate ratio. It moves that anchor to keep the buffered span near the target
 * jitter buffer, and it raises OnMediaReady with the results. The loop runs until Dispose sets the
 * shared flag.
 */
using System.Buffers;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public class JitterBufferMixer : IDisposable
{
    /// <summary>
    /// clockRate is the mixer clock, which sets how many mixer ticks make one period, and zero is
    /// rejected. The constructor starts the generation loop at once, so OnMediaReady may fire
    /// before a handler is attached.
    /// </summary>
    public JitterBufferMixer(int clockRate, TimeSpan defaultJitterBuffer, IDecoderFactory decoderFactory, ILogger logger, TimeSpan? minJitterBuffer = null)
    {
        if (clockRate == 0)
            throw new ArgumentNullException(nameof(clockRate));
        _clockRate = clockRate;
        _defaultJitterBuffer = defaultJitterBuffer;
        _decoderFactory = decoderFactory;
        _logger = logger;
        // With no minimum given, the minimum buffer is one 20 ms period.
        _minJitterBuffer = minJitterBuffer ?? Period;
        Task.Run(GenerateTrack);
    }

    /// <summary>
    /// The clock rate and stereo Opus format are used only when this SSRC's track is first created.
    /// Later calls reuse the existing track and ignore the clockRate argument.
    /// </summary>
    public void AddRtp(RTPPacket rtpPacket, int clockRate)
    {
        var track = _buffers.GetOrAdd(rtpPacket.Header.SyncSource, _ =>
        {
            var decoder = _decoderFactory.Create(new AudioFormat(AudioCodecsEnum.OPUS, 0, clockRate, 2));
            return new AudioTrack(clockRate, _clockRate, _defaultJitterBuffer, _minJitterBuffer, decoder, _logger);
        });
        track.AddRtpPacket(rtpPacket);
    }

    /// <summary>
    /// Silent packets are counted per track. With a limit of 3, the first four consecutive silent
    /// packets are buffered, taking the count to 4. From the fifth on, each one is dropped and the
    /// track is reset. The count is not updated on that path, so it stays at 4 until a non-silent
    /// packet sets it back to 0.
    /// </summary>
    public void AddRtp(RTPPacket rtpPacket, AudioFormat audioFormat, bool silence)
    {
        var track = _buffers.GetOrAdd(rtpPacket.Header.SyncSource, _ =>
        {
            var decoder = _decoderFactory.Create(audioFormat);
            return new AudioTrack(audioFormat.ClockRate, _clockRate, _defaultJitterBuffer, _minJitterBuffer, decoder, _logger);
        });
        if (silence && track.SilencePacketsCount > SilencePacketsCountLimit)
        {
            track.ResetState();
            return;
        }

        track.UpdateSilencePacketsCount(silence);
        track.AddRtpPacket(rtpPacket);
    }

    /// <summary>
    /// Removes the track so the next tick no longer reports it; a later packet with the same SSRC
    /// starts a fresh track.
    /// </summary>
    public void RemoveTrack(uint syncSource)
    {
        _buffers.TryRemove(syncSource, out _);
    }

    /// <summary>
    /// Raised once per period with one entry per track. An entry's pcm is null when that track has
    /// nothing to play in the slice.
    /// </summary>
    public event Action<List<(uint ssrc, byte[] pcm)>>? OnMediaReady;

    /// <summary>
    /// Deadlines advance by exactly one period, whatever the time actually spent. After a stall,
    /// ticks run back to back until the loop catches up, and the mixer timestamp still advances by
    /// one slice per tick.
    /// </summary>
    private async Task GenerateTrack()
    {
        var nextGeneratedDate = DateTime.UtcNow.Add(Period);
        // Integer division keeps whole ticks per millisecond: a 48000 clock gives 48 * 20 = 960
        // ticks per slice.
        var currentClockRange = (long)(_clockRate / 1000 * Period.TotalMilliseconds);
        while (!_isDisposed)
        {
            var now = DateTime.UtcNow;
            if (now < nextGeneratedDate)
            {
                var delay = nextGeneratedDate - now;
                // Waits of 2 ms or less are skipped and the tick runs early, which avoids a short
                // Task.Delay.
                if (delay.TotalMilliseconds > 2)
                {
                    await Task.Delay(delay);
                }
            }

            nextGeneratedDate = nextGeneratedDate.Add(Period);
            var previousTimeStamp = _generatedTimeStamp;
            _generatedTimeStamp += currentClockRange;

            // ToList takes a snapshot, so tracks added or removed during the tick don't disturb
            // the enumeration. Each track consumes its packets for [previousTimeStamp,
            // _generatedTimeStamp).
            var media = _buffers.ToList().Select(x => new
            {
                SyncSource = x.Key,
                MediaData = x.Value.GetTrackOpusBytes(previousTimeStamp, _generatedTimeStamp)
            }).Select(x => (x.SyncSource, x.MediaData!)).ToList();
            // A throwing handler is only logged, so the loop keeps running.
            try
            {
                OnMediaReady?.Invoke(media);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "OnMediaReady handler failed");
            }
        }
    }

    /// <summary>
    /// Only sets the flag. The loop stops after the tick in progress, and tracks and decoders are
    /// left as they are.
    /// </summary>
    public void Dispose()
    {
        _isDisposed = true;
    }

    private readonly int              _clockRate;
    private readonly TimeSpan         _defaultJitterBuffer;
    private readonly IDecoderFactory  _decoderFactory;
    private readonly ILogger          _logger;
    private readonly TimeSpan         _minJitterBuffer;
    private long                      _generatedTimeStamp;
    private volatile bool             _isDisposed;
    private const int                 SilencePacketsCountLimit = 3;
    private static readonly TimeSpan  Period = TimeSpan.FromMilliseconds(20);

    /// <summary>
    /// Tracks keyed by RTP SSRC, written by AddRtp and RemoveTrack and read by the generation loop
    /// on another thread.
    /// </summary>
    private readonly ConcurrentDictionary<uint, AudioTrack> _buffers = new();

    /// <summary>
    /// Per-source buffer that holds packets in a set and decodes one mixer slice at a time. The
    /// track stays unsynchronized (_trackOffset -1) until the buffered span reaches the target
    /// jitter buffer. After that, _firstOffset and _trackOffset together map mixer time onto this
    /// track's timestamps.
    /// </summary>
    private class AudioTrack
    {
        public AudioTrack(
            int clockRate,
            int originalTrackClockRate,
            TimeSpan startingJitterBuffer,
            TimeSpan minJitterBuffer,
            IDecoder decoder,
            ILogger logger)
        {
            _startingJitterBuffer = startingJitterBuffer;
            _minJitterBuffer = minJitterBuffer;
            ClockRate = clockRate;
            // Ratio of the track rate to the mixer rate, e.g. 16000 / 48000 = 1/3, which maps
            // mixer ticks onto this track's timestamps.
            _clockRateMultiplier = (double)clockRate / originalTrackClockRate;
            // Buffer lengths are in track ticks: with a 48000 clock, a 60 ms target gives 48 * 60
            // = 2880 and a 20 ms minimum gives 960.
            _jitterBufferTimestampRange = (uint)(ClockRate / 1000 * _startingJitterBuffer.TotalMilliseconds);
            _minJitterBufferTimestampRange = (uint)(ClockRate / 1000 * minJitterBuffer.TotalMilliseconds);
            _decoder = decoder;
            _logger = logger;
        }

        /// <summary>
        /// Returns the decoded audio for the mixer interval [previousTimeStamp, nextTimestamp),
        /// mapped onto this track's RTP timestamps, or null when there is nothing to play yet.
        /// </summary>
        public byte[]? GetTrackOpusBytes(long previousTimeStamp, long nextTimestamp)
        {
            try
            {
                // The buffer is re-sorted by RTP timestamp on every call, because packets arrive
                // concurrently and possibly out of order.
                var orderedList = _buffer
                                  .Keys
                                  .OrderBy(x => x.Header.Timestamp)
                                  .ToList();
                if (!orderedList.Any())
                {
                    ResetState();
                    return null;
                }

                // currentRange is the span between the earliest and latest buffered timestamps,
                // and every sync decision below compares it with the target.
                var currentRange = orderedList.Last().Header.Timestamp - orderedList.First().Header.Timestamp;
                // While unsynchronized, the track waits until the span reaches the target. Then it
                // anchors: the current mixer timestamp corresponds to the earliest buffered
                // packet. For example, with a target of 2880, packets from 1000 to 3880 start
                // playback at 1000.
                if (_trackOffset == -1)
                {
                    if (_jitterBufferTimestampRange > currentRange)
                        return null;
                    _trackOffset = previousTimeStamp;
                    _firstOffset = orderedList.First().Header.Timestamp;
                }

                // Заполняем начало 
                if (_lastLevel != null && currentRange < _jitterBufferTimestampRange / 2)
                {
                    // If the last decoded slice was quiet (level strictly between -100 and 100)
                    // and the span fell below half the target, one slice is skipped and the start
                    // is moved to the earliest packet. Clearing _lastLevel keeps this from
                    // repeating until another slice is decoded.
                    var level = _lastLevel.Value;
                    if (level is < 100 and > -100)
                    {
                        _firstOffset = orderedList.First().Header.Timestamp;
                        _logger.LogTrace("jitter buffer low. increase");
                        _lastLevel = null;
                        return null;
                    }
                }

                // A span below the minimum resets the track. It then waits again for a full target
                // buffer before resuming.
                if (currentRange < _minJitterBufferTimestampRange)
                {
                    ResetState();
                    return null;
                }

                // Example: firstOffset 1000, trackOffset 9600, previous 10560, multiplier 1 gives a
                // start of 1960 and an end of 2920 for one 960-tick slice.
                var localStartTimeStamp = _firstOffset + (previousTimeStamp - _trackOffset) * _clockRateMultiplier;
                var localEndTimestamp = localStartTimeStamp + (nextTimestamp - previousTimeStamp) * _clockRateMultiplier;

                // Синхронизация для случаев, когда разница стала недопустимо большой
                if (currentRange > _jitterBufferTimestampRange * 3)
                {
                    // Читаем пакеты начиная с конца.
                    // Берем пакет с минимальным индексом, к которому подойдёт целевой jitterBuffer.
                    // Перехлест последнего пакета с предпоследним не учитываем.
                    // 2 8 14 -  [10] - castingTimestamp
                    // 2 8 24 -  [10]
                    ForceRecalculateOffsetForJitterBuffer(orderedList, previousTimeStamp);

                    // After re-anchoring to the current mixer time, the local start equals the
                    // chosen packet. For example, with a target of 2880 and packets 0, 960 … 9600,
                    // the target timestamp is 6720, so playback resumes at 6720 and the older
                    // packets are dropped as expired.
                    localStartTimeStamp = _firstOffset + (previousTimeStamp - _trackOffset) * _clockRateMultiplier;
                    localEndTimestamp = localStartTimeStamp + (nextTimestamp - previousTimeStamp) * _clockRateMultiplier;
                    _logger.LogTrace("ForceRecalculateOffsetForJitterBuffer {range}", currentRange);
                    return GetTrackOpusBytes(orderedList, localStartTimeStamp, localEndTimestamp, out _lastLevel);
                }

                // Синхронизация на м1инимальном буфере
                while (currentRange > _jitterBufferTimestampRange * 1.5)
                {
                    // In this range the buffer is shrunk only during quiet audio. A loud slice, or
                    // a slice with no packets (level null), is returned at once.
                    var decodedArray = GetTrackOpusBytes(orderedList, localStartTimeStamp, localEndTimestamp, out var lastLevel);
                    if (lastLevel == null || lastLevel.Value is not (< 100 and > -100))
                        return decodedArray;

                    // декодируем, но выбрасываем для того, чтобы подобрать рассинхронизацию по тишине.
                    _firstOffset += (long)((nextTimestamp - previousTimeStamp) * _clockRateMultiplier);
                    // The quiet slice just decoded is discarded. The window moves one slice later
                    // and the buffer is re-read, because the helper has already removed the
                    // consumed packets.
                    localStartTimeStamp = _firstOffset + (previousTimeStamp - _trackOffset) * _clockRateMultiplier;
                    localEndTimestamp = localStartTimeStamp + (nextTimestamp - previousTimeStamp) * _clockRateMultiplier;
                    orderedList = _buffer
                                  .Keys
                                  .OrderBy(x => x.Header.Timestamp)
                                  .ToList();
                    if (!orderedList.Any())
                    {
                        ResetState();
                        return null;
                    }

                    currentRange = orderedList.Last().Header.Timestamp - orderedList.First().Header.Timestamp;
                    // The decoder is reset because the skipped audio breaks continuity with the
                    // next slice.
                    _decoder.ResetState();
                    _logger.LogTrace("skip quiet sample for stabilization jitter buffer. {range}", currentRange);
                }

                // The level of this slice drives the quiet checks on the next call.
                var result = GetTrackOpusBytes(orderedList, localStartTimeStamp, localEndTimestamp, out _lastLevel);
                return result;
            }
            catch (Exception ex)
            {
                // Any failure resets the track, so the next call resynchronizes instead of keeping
                // a broken anchor.
                _logger.LogError(ex, "Ошибка при получение данных из трека");
                ResetState();
            }

            return null;
        }

        /// <summary>
        /// Scans from the newest packet backwards for the newest one at least one target length
        /// older than the newest. Index 0 is never tested by the loop, and the earliest packet is
        /// the fallback. The mixer anchor moves to currentOffset, so that packet plays next.
        /// </summary>
        private void ForceRecalculateOffsetForJitterBuffer(List<RTPPacket> orderedList, long currentOffset)
        {
            var targetTimestamp = orderedList.Last().Header.Timestamp - _jitterBufferTimestampRange;
            var newFirstTimestamp = orderedList.First().Header.Timestamp;
            for (var index = orderedList.Count - 1; index > 0; index--)
            {
                if (orderedList[index].Header.Timestamp <= targetTimestamp)
                {
                    newFirstTimestamp = orderedList[index].Header.Timestamp;
                    break;
                }
            }

            _decoder.ResetState();
            _firstOffset = newFirstTimestamp;
            _trackOffset = currentOffset;
        }

        /// <summary>
        /// Takes the packets with timestamps in [start, end) out of the shared buffer and decodes
        /// them as one slice. Packets older than start are removed as expired. The scan stops at
        /// the first later packet, which relies on the list being sorted by timestamp.
        /// </summary>
        private byte[]? GetTrackOpusBytes(
            List<RTPPacket> packetsBuffer,
            double localStartTimeStamp,
            double localEndTimestamp,
            out double? level)
        {
            level = null;
            var packets = new List<RTPPacket>();
            var expired = false;
            foreach (var packet in packetsBuffer)
            {
                if (packet.Header.Timestamp >= localStartTimeStamp && packet.Header.Timestamp < localEndTimestamp)
                {
                    packets.Add(packet);
                    _buffer.TryRemove(packet, out _);
                }
                else if (packet.Header.Timestamp < localStartTimeStamp)
                {
                    _buffer.TryRemove(packet, out _);
                    expired = true;
                }
                else if (packet.Header.Timestamp > localStartTimeStamp)
                {
                    break;
                }
            }

            if (!packets.Any())
                return null;
            // The decoder is reset only when some packets were dropped as expired and the slice
            // still has packets. A gap in the stream would otherwise be decoded as if it were
            // continuous.
            if (expired)
            {
                _decoder.ResetState();
            }

            // The rented array can be longer than requested, so offset, not buffer.Length, tells
            // the decoder how many bytes are valid.
            var buffer = ArrayPool<byte>.Shared.Rent(packets.Sum(x => x.Payload.Length));
            var offset = 0;
            // Payloads are joined in sequence-number order, and range gives the slice length in
            // track ticks (for example 960).
            foreach (var packet in packets.OrderBy(x => x.Header.SequenceNumber))
            {
                Buffer.BlockCopy(packet.Payload, 0, buffer, offset, packet.Payload.Length);
                offset += packet.Payload.Length;
            }

            var range = (int)(localEndTimestamp - localStartTimeStamp);
            try
            {
                var decode = _decoder.Decode(buffer, range, offset, out var decodedLevel);
                level = decodedLevel;
                return decode;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при декодировании. Входящие параметры: {bufferLength} {range}", buffer.Length, range);
                ResetState();
                return null;
            }
            finally
            {
                // The pooled buffer goes back after every call, so the decoder must not keep a
                // reference to it past Decode.
                ArrayPool<byte>.Shared.Return(buffer);
            }
        }

        /// <summary>
        /// Resets only a synchronized track with a positive offset. The next read then waits for
        /// the buffer to refill to the target before playing.
        /// </summary>
        public void ResetState()
        {
            if (_trackOffset > 0)
            {
                _decoder.ResetState();
                _trackOffset = -1;
            }
        }

        public void AddRtpPacket(RTPPacket packet)
        {
            // The dictionary serves as a concurrent set whose values are unused. Adding the same
            // packet object a second time has no effect.
            _buffer.TryAdd(packet, null!);
        }

        /// <summary>
        /// Counts consecutive silent packets; any non-silent packet clears the count.
        /// </summary>
        public void UpdateSilencePacketsCount(bool isSilence)
        {
            SilencePacketsCount = isSilence ? SilencePacketsCount + 1 : 0;
        }

        private readonly TimeSpan _startingJitterBuffer;
        private readonly TimeSpan _minJitterBuffer;
        private readonly uint     _jitterBufferTimestampRange;
        private readonly uint     _minJitterBufferTimestampRange;

        public  int                                     ClockRate                    { get; private set; }
        private ConcurrentDictionary<RTPPacket, object> _buffer                      { get; set; }          = new();
        /// <summary>
        /// -1 means unsynchronized. Otherwise this is the mixer timestamp paired with _firstOffset,
        /// the track timestamp played at that moment.
        /// </summary>
        private long                                    _trackOffset                 = -1;
        private long                                    _firstOffset;
        /// <summary>
        /// Starts at 0, which counts as quiet in the low-buffer check.
        /// </summary>
        private double?                                 _lastLevel                   = 0;
        private readonly double                         _clockRateMultiplier;
        public  int                                     SilencePacketsCount          { get; private set; } = 0;
        private readonly IDecoder                       _decoder;
        private readonly ILogger                        _logger;
    }
}
