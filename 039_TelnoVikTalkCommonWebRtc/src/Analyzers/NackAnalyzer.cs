using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc.Analyzers;

/// <summary>
/// Generic NACK (RFC 4585 6.2.1) for video: asks the remote side for packets missing from the
/// received sequence, and resends packets it asks for from the recently sent ones.
/// </summary>
public class NackAnalyzer : IRtpNackAnalyzer
{
    public NackAnalyzer(ILogger logger, IChannel channel)
    {
        _logger = logger;
        _channel = channel;
    }

    public void Analyze(int index, SDPMediaTypesEnum mediaTypes, RTPPacket packet)
    {
        if (mediaTypes != SDPMediaTypesEnum.video)
            return;

        var sequenceNumber = packet.Header.SequenceNumber;
        if (!_lastReceived.TryGetValue(index, out var last))
        {
            _lastReceived[index] = sequenceNumber;
            return;
        }

        var gap = (ushort)(sequenceNumber - last);
        // Late or repeated packets (a "negative" gap) leave the last sequence number as it is.
        if (gap == 0 || gap > MaxGap)
        {
            if (gap > MaxGap && gap < ushort.MaxValue - MaxGap)
                _lastReceived[index] = sequenceNumber;
            return;
        }

        _lastReceived[index] = sequenceNumber;
        var lost = gap - 1;
        if (lost == 0)
            return;

        // Example: last 10, received 14: PID 11 and a mask for 12 and 13.
        var firstLost = (ushort)(last + 1);
        _logger.LogDebug("Потеряно {lost} пакетов начиная с {firstLost}, отправляем NACK", lost, firstLost);
        _channel.SendNack(index, mediaTypes, firstLost, lost - 1);
    }

    public async Task OnNackRequested(int index, SDPMediaTypesEnum mediaTypes, RTCPFeedback feedback)
    {
        if (!_sent.TryGetValue((index, mediaTypes), out var history))
            return;

        var requested = new List<ushort> { feedback.PID };
        for (var bit = 0; bit < 16; bit++)
            if ((feedback.BLP & (1 << bit)) != 0)
                requested.Add((ushort)(feedback.PID + bit + 1));

        foreach (var sequenceNumber in requested)
            if (history.TryGetValue(sequenceNumber, out var packet))
                await _channel.RetransmitRtpPacket(index, mediaTypes, packet);
    }

    public void OnPacketSend(int streamIndex, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket)
    {
        var history = _sent.GetOrAdd((streamIndex, mediaType), _ => new ConcurrentDictionary<ushort, RTPPacket>());
        history[rtpPacket.Header.SequenceNumber] = rtpPacket;
        // Only the last HistorySize packets are kept for resending.
        history.TryRemove((ushort)(rtpPacket.Header.SequenceNumber - HistorySize), out _);
    }

    public void OnRequestKeyFame()
    {
        // A key frame makes older losses irrelevant, so gap tracking starts again.
        _lastReceived.Clear();
    }

    public void Dispose()
    {
        _sent.Clear();
    }

    private const int MaxGap = 17;
    private const int HistorySize = 512;

    private readonly ILogger _logger;
    private readonly IChannel _channel;
    private readonly ConcurrentDictionary<int, ushort> _lastReceived = new();
    private readonly ConcurrentDictionary<(int, SDPMediaTypesEnum), ConcurrentDictionary<ushort, RTPPacket>> _sent = new();
}
