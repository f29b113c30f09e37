/*
 * Counts RTP packets and payload bytes per media stream and writes the running totals to the debug
 * log every three seconds. ReportRtpPacket may be called from any thread. It finds or creates a
 * ChannelStatistics for the (index, media type) pair and bumps its counters with interlocked
 * operations, while a background loop started by the constructor reads them. Totals are cumulative
 * and never reset. Dispose cancels the loop: the pending delay throws TaskCanceledException, which
 * is swallowed so the while condition can end the task.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc.Logs;

public class RtpStatisticsLogger : IDisposable
{
    public RtpStatisticsLogger(ILogger logger)
    {
        _logger = logger;
        // The loop task is not awaited; its only stop signal is the token cancelled in Dispose.
        _ = Task.Run(LogCurrentStatistics);
    }

    public void Dispose()
    {
        _cancellationTokenSource.Cancel();
    }

    public void ReportRtpPacket(int index, SDPMediaTypesEnum type, RTPPacket rtpPacket)
    {
        // If two threads race on a new key, GetOrAdd may build two statistics objects, but only
        // one is stored and counted.
        _mediaChannels.GetOrAdd((index, type), key => new (key.index, key.type)).Increment(rtpPacket);
    }

    private async Task LogCurrentStatistics()
    {
        while (!_cancellationTokenSource.Token.IsCancellationRequested)
        {
            try
            {
                // Enumerating while ReportRtpPacket adds channels does not throw; a channel added
                // mid-pass may only show up in the next pass.
                foreach (var channel in _mediaChannels)
                    _logger.LogDebug(" send statistics {type}, streamIndex: {index}, PacketCount: {packetCount}, BytesCount: {bytesCount}", channel.Value.Type, channel.Value.Index, channel.Value.PacketCount, channel.Value.BytesCount);

                await Task.Delay(Period, _cancellationTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }
    }

    private class ChannelStatistics
    {
        public ChannelStatistics(int index, SDPMediaTypesEnum type)
        {
            Index = index;
            Type = type;
        }

        public void Increment(RTPPacket rtpPacket)
        {
            Interlocked.Increment(ref _packetCount);
            // Counts only the RTP payload, not the RTP header.
            Interlocked.Add(ref _bytesCount, rtpPacket.Payload.Length);
        }

        public int Index { get; }
        public SDPMediaTypesEnum Type { get; }

        public int PacketCount => _packetCount;

        public long BytesCount => _bytesCount;

        private long _bytesCount;
        private volatile int _packetCount;
    }

    private readonly ILogger _logger;
    private readonly ConcurrentDictionary<(int index, SDPMediaTypesEnum type), ChannelStatistics> _mediaChannels = new();
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    private static readonly TimeSpan Period = TimeSpan.FromSeconds(3);
}
