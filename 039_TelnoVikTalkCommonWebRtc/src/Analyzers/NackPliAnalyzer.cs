/*
 * Counts lost video RTP packets per frame and asks the channel for a key frame once losses add up.
 * Analyze tracks the last sequence number seen and adds each gap to the counter of the frame (the
 * RTP timestamp) that the packet belongs to; a late packet takes one loss back. When a newer
 * timestamp arrives, TryGetErrorCounterForTimestamp swaps in a fresh counter and adds the finished
 * frame's losses to a running total. Reaching ErrorCountThreshold calls IChannel.RequestKeyFrame.
 * Shared state changes through Interlocked operations, and OnRequestKeyFame clears the totals.
 */
using Microsoft.Extensions.Logging;

using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc.Analyzers;

public class NackPliAnalyzer : IRtpNackAnalyzer
{
    public NackPliAnalyzer(ILogger logger, IChannel channelBase)
    {
        this._logger = logger;
        this._channelBase = channelBase;
    }

    public void Dispose()
    {
    }


    public void Analyze(int index, SDPMediaTypesEnum mediaTypes, RTPPacket packet)
    {
        if (mediaTypes != SDPMediaTypesEnum.video)
            return;

        // A zero last sequence number means no video packet has been seen yet, so the first packet
        // only sets the baseline and its frame counter.
        if (_lastPacketNumberInSequences == 0)
        {
            _lastPacketNumberInSequences = packet.Header.SequenceNumber;
            _errorCounter = new() { Timestamp = packet.Header.Timestamp };
            return;
        }

        // A jump of more than 30000 is taken as a wrap or a restart, not as loss. With last 65530
        // and new 5 the difference is 65525, so the baseline moves and no errors are counted.
        if (Math.Abs(packet.Header.SequenceNumber - (int)_lastPacketNumberInSequences) > MaxAbsPacketRangeForDetectNextEpoch)
        {
            _lastPacketNumberInSequences = packet.Header.SequenceNumber;
            return;
        }

        uint current;
        ErrorCounter? errorCounter;
        bool isNew;

        // The last sequence number only advances through CompareExchange, so if another thread
        // moved it first, this caller re-reads it and checks again.
        do
        {
            current = _lastPacketNumberInSequences;
            errorCounter = TryGetErrorCounterForTimestamp(packet.Header.Timestamp, out isNew);

            // когда теряем пакет вообще весь фрейм идет в ошибку
            if (current > packet.Header.SequenceNumber)
            {
                // если этот фрейм не совпадает с последним, то мы отменяем ошибки, т.к. уходим в прошлое
                if (errorCounter == null || errorCounter.Timestamp > packet.Header.Timestamp)
                    return;

                // A late packet of the frame still being counted fills a gap that was counted
                // earlier, so one loss is taken back.
                Interlocked.Decrement(ref errorCounter.ErrorCount);
                return;
            }

            // A duplicate of the last packet changes nothing.
            if (current == packet.Header.SequenceNumber)
                return;
        } while (Interlocked.CompareExchange(ref _lastPacketNumberInSequences, packet.Header.SequenceNumber, current) != current);

        // если 2 пакета подряд прилетели то ошибок нет
        if ((packet.Header.SequenceNumber - 1) > current)
        {
            // не регистрируем ошибки если разорвано соединение
            if (!_channelBase.IsConnected)
                return;

            // For example, last 100 and this 104 give 3 lost packets (101 to 103).
            var packetLoss = packet.Header.SequenceNumber - current - 1;

            if (errorCounter == null)
                return;

            Interlocked.Add(ref errorCounter.ErrorCount, (int)packetLoss);
        }

        // Losses before the packet that opened a new frame are moved into the running count at
        // once; the frame's later losses are added when it is replaced.
        if (!isNew)
            return;

        // The frame's count is moved into the total and zeroed in one step, so the same losses are
        // not added twice.
        Interlocked.Add(ref _currentErrorCount, Interlocked.Exchange(ref errorCounter!.ErrorCount, 0));
        if (_currentErrorCount < ErrorCountThreshold)
            return;

        SendPliInternal(packet.Header.Timestamp);
        // Setting the count to int.MinValue keeps it below zero after later losses are added, so
        // the positive-only check at replacement skips it.
        errorCounter.ErrorCount = int.MinValue;
    }

    private ErrorCounter? TryGetErrorCounterForTimestamp(uint timeStamp, out bool isNew)
    {
        var errorCounter = _errorCounter;

        isNew = false;
        if (errorCounter == null)
        {
            errorCounter = new ErrorCounter() { Timestamp = timeStamp };
            Interlocked.Exchange(ref _errorCounter, errorCounter);

            return errorCounter;
        }

        // A packet from an older frame gets no counter, so Analyze neither adds nor takes back
        // losses for it.
        if (timeStamp < errorCounter.Timestamp)
            return null;

        if (timeStamp == errorCounter.Timestamp)
            return errorCounter;

        SpinWait sw = default;
        var newErrorCounter = new ErrorCounter { Timestamp = timeStamp };

        // If another thread swapped first, this loop spins and re-reads until the installed
        // counter is at least as new as this timestamp, then returns that counter.
        while (timeStamp > errorCounter.Timestamp)
        {
            if (Interlocked.CompareExchange(ref _errorCounter, newErrorCounter, errorCounter) == errorCounter)
            {
                isNew = true;
                // The replaced frame's positive losses join the running total, which can trigger a
                // key-frame request right away.
                if (errorCounter.ErrorCount > 0 && Interlocked.Add(ref _currentErrorCount, errorCounter.ErrorCount) >= ErrorCountThreshold)
                    SendPliInternal(timeStamp);

                errorCounter = newErrorCounter;
                break;
            }

            sw.SpinOnce();

            errorCounter = _errorCounter;
        }

        return errorCounter;
    }

    private void SendPliInternal(uint timestamp)
    {
        _logger.LogInformation($"Запращиваем key frame из за испорченного фрейма {timestamp}. Текущее количество ошибок {_currentErrorCount}");
        _channelBase.RequestKeyFrame();
    }

    public Task OnNackRequested(int index, SDPMediaTypesEnum mediaTypes, RTCPFeedback feedback)
    {
        return Task.CompletedTask;
    }

    public void OnPacketSend(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket)
    {
    }

    /// <summary>
    /// This is the sequence-number distance beyond which a jump counts as a new epoch rather than
    /// loss.
    /// </summary>
    private const int MaxAbsPacketRangeForDetectNextEpoch = 30_000;
    /// <summary>
    /// This is the running loss total at which a key frame is requested.
    /// </summary>
    internal const int ErrorCountThreshold = 3;

    /// <summary>
    /// This is the only place the running total goes back to zero, and it also clears the current
    /// frame's count.
    /// </summary>
    public void OnRequestKeyFame()
    {
        _currentErrorCount = 0;

        if (_errorCounter != null)
            _errorCounter.ErrorCount = 0;
    }

    private class ErrorCounter
    {
        public volatile int ErrorCount;
        public uint Timestamp;
    }

    private readonly IChannel _channelBase;

    private readonly ILogger _logger;
    private volatile int _currentErrorCount;
    private volatile uint _lastPacketNumberInSequences;
    private volatile ErrorCounter? _errorCounter;
}
