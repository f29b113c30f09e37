/*
 * Provides the RTP/RTCP handling shared by channels built on a SIPSorcery RTPSession, which
 * subclasses supply through _RtpSession. Outgoing packets go through SendRtpPacket, which fixes a
 * mismatched video payload type and then feeds the statistics logger and the NACK analyzer.
 * Incoming packets enter OnPacketReceived and reach subscribers either through a per-track
 * sequence gap filter or, for H.264 with the frame error correction layer on, as packets rebuilt
 * from whole frames in RtpSessionOnVideoFrameReceivedByIndex. RTCP reports drive key frame
 * requests, NACK handling and a loss-based bitrate estimate. EnsurePacketAnalyzer reads the remote
 * description once and sets the flags that the receive, feedback and bitrate paths all read.
 */
using System.Collections.Concurrent;
using System.Net;
using Microsoft.Extensions.Logging;
using SIPSorcery.net.RTP;
using SIPSorcery.Net;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.Common.WebRtc.Analyzers;
using TelnoVik.Talk.Common.WebRtc.Extensions;
using TelnoVik.Talk.Common.WebRtc.Logs;
using TelnoVik.Talk.Common.WebRtc.Rtcp;
using TelnoVik.Talk.SipGateway.Transcoding;

namespace TelnoVik.Talk.Common.WebRtc;

public abstract class ChannelBase : IChannel
{
    /// <summary>
    /// StartPeriodicRequestKeyFrame loops only while this is zero; it is volatile so that the loop
    /// sees a change made on another thread.
    /// </summary>
    protected volatile int _isDisposed;
    /// <summary>
    /// Time of the last request handed to OnKeyFrameRequested. It starts at DateTime.MinValue, so
    /// the first request passes both interval checks.
    /// </summary>
    private   DateTime     _lastUpdateKeyFrameRequestDate;

    protected ILogger                                      _logger;
    private   IRtpNackAnalyzer                             _rtpNackAnalyzer;
    /// <summary>
    /// Set by the first RTCP report, so only that report is logged at information level.
    /// </summary>
    protected bool                                         HasReceivedRtpReports;
    private   bool                                         _isTmmbrSupported;
    private   bool                                         _isRembSupported;
    /// <summary>
    /// Turned on by EnsurePacketAnalyzer when the remote side lacks generic NACK. H.264 video then
    /// reaches subscribers from reassembled frames instead of raw packets.
    /// </summary>
    private   bool                                         _useFrameErrorCorrectionLayer;
    /// <summary>
    /// Once true, EnsurePacketAnalyzer skips the SDP checks and returns the stored analyzer.
    /// </summary>
    private   bool                                         isRtpSessionInit;
    protected bool                                         PliSupported;
    /// <summary>
    /// Never assigned here; every use goes through ?., so it may stay null.
    /// </summary>
    protected RtpStatisticsLogger                          _rtpStatisticsLogger;
    protected abstract RTPSession _RtpSession { get; }

    public ChannelBase(ILogger logger)
    {
        _logger = logger;
    }

    protected virtual bool MediaMultiplex => false;

    /// <summary>
    /// Releases the statistics logger and NACK analyzer. Either may be null.
    /// </summary>
    public virtual void Dispose()
    {
        _rtpStatisticsLogger?.Dispose();
        _rtpNackAnalyzer?.Dispose();
    }

    public event Func<Task>            OnKeyFrameRequested;
    public event OnRtpPacketReceived   OnRtpPacketReceived;
    public event Action                ScreenSharingStarted;
    public event Action                ScreenSharingStopped;
    public event Action<bool>          ScreenSharingPermissionChanged;
    public event Func<int, SDPMediaTypesEnum, Task>            TrackSyncSourceChanged;
    public event Action<byte, int>     RtpEventReceived;
    public event OnDisconnected        OnDisconnected;

    public bool IsConnected { get; protected set; }

    /// <summary>
    /// Does nothing while disconnected. Otherwise it first informs the analyzer, when
    /// EnsurePacketAnalyzer has one, and then leaves the actual request to the subclass.
    /// </summary>
    public Task RequestKeyFrame()
    {
        if (!IsConnected) return Task.CompletedTask;
        EnsurePacketAnalyzer()?.OnRequestKeyFame();
        return RequestKeyFrameInternal();
    }

    protected void RaiseRtpEventReceived(byte eventId, int duration)
    {
        RtpEventReceived?.Invoke(eventId, duration);
    }

    /// <summary>
    /// Silently drops the packet when EnsureConnected returns false. For video, a payload type the
    /// track's local side doesn't match is overwritten on the caller's packet with the first
    /// capability's ID: type 96 on a track whose first capability has ID 102 goes out as 102.
    /// Exceptions are logged at debug level and swallowed.
    /// </summary>
    public async Task SendRtpPacket(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket)
    {
        if (!await EnsureConnected())
            return;
        try
        {
            if (mediaType == SDPMediaTypesEnum.video && !_RtpSession.VideoStreamList[index].LocalTrack.IsPayloadIDMatch(rtpPacket.Header.PayloadType))
            {
                var supportedFormat            = _RtpSession.VideoStreamList[index].LocalTrack.Capabilities[0];
                rtpPacket.Header.PayloadType = supportedFormat.ID;
            }
            await _RtpSession.SendRtpRaw(index, mediaType, rtpPacket);
            // Reached only when SendRtpRaw didn't throw, so statistics and the analyzer see only
            // packets that were handed to the session.
            _rtpStatisticsLogger?.ReportRtpPacket(index, mediaType, rtpPacket);
            _rtpNackAnalyzer?.OnPacketSend(index, mediaType, rtpPacket);
        }
        catch (Exception e)
        {
            _logger.LogDebug(e, "Возникло искючение при отправке rtp пакета");
        }
    }

    /// <summary>
    /// Applies the same payload type rewrite as SendRtpPacket. The packet skips the statistics
    /// logger and the analyzer, so a retransmission isn't counted as a new send.
    /// </summary>
    public async Task RetransmitRtpPacket(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket)
    {
        if (!await EnsureConnected())
            return;
        try
        {
            if (mediaType == SDPMediaTypesEnum.video && !_RtpSession.VideoStreamList[index].LocalTrack.IsPayloadIDMatch(rtpPacket.Header.PayloadType))
            {
                var supportedFormat            = _RtpSession.VideoStreamList[index].LocalTrack.Capabilities[0];
                rtpPacket.Header.PayloadType = supportedFormat.ID;
            }

            await _RtpSession.RetransmitRtpRaw( mediaType, rtpPacket);
        }
        catch (Exception e)
        {
            _logger.LogDebug(e, "Возникло искючение при отправке rtp пакета");
        }
    }

    /// <summary>
    /// Handles one RTCP compound packet. A picture loss indication forces a key frame request,
    /// which still respects MinUpdateKeyFrameInterval and runs without being awaited. Generic
    /// transport feedback goes to the NACK analyzer. Anything else is only trace-logged.
    /// </summary>
    protected void OnReceiveReport(int index, IPEndPoint endPoint, SDPMediaTypesEnum mediaTypes, RTCPCompoundPacket compoundPacket)
    {
        if (!HasReceivedRtpReports)
        {
            HasReceivedRtpReports = true;
            _logger.LogInformation(
                "received rtcp packet, endPoint: {endPoint}, mediaType: {mediaTypes} payloadFeedbackMessageType: {PayloadFeedbackMessageType}",
                endPoint.Address.MapToIPv4().ToString(),
                mediaTypes,
                compoundPacket?.Feedback?.Header?.PayloadFeedbackMessageType);
        }

        if (compoundPacket?.Feedback?.Header?.PayloadFeedbackMessageType == PSFBFeedbackTypesEnum.PictureLossIndication)
            InternalKeyFrameRequested(true);
        else if (compoundPacket?.Feedback?.Header?.FeedbackMessageType == RTCPFeedbackTypesEnum.Generic)
            EnsurePacketAnalyzer().OnNackRequested(index, mediaTypes, compoundPacket.Feedback);
        else
            LogReceivedRtcpReport(index, mediaTypes, compoundPacket);
    }

    /// <summary>
    /// Runs the handler on the thread pool without awaiting it, so the receive path isn't held up
    /// by it.
    /// </summary>
    protected void OnSsrcChanged(int trackIndex, SDPMediaTypesEnum mediaType)
    {
        if (TrackSyncSourceChanged is null)
            return;
        Task.Run(async () => { await TrackSyncSourceChanged(trackIndex, mediaType); });
    }

    /// <summary>
    /// Swallows handler exceptions so that a failing subscriber doesn't break the receive callback
    /// that delivered the packet.
    /// </summary>
    protected void InvokeOnReceived(int index, SDPMediaTypesEnum mediaTypes, RTPPacket packet)
    {
        try
        {
            OnRtpPacketReceived?.Invoke(index, mediaTypes, packet);
        }
        catch
        {
        }
    }

    protected void AnalyzeRtpPacket(int index, SDPMediaTypesEnum mediaTypes, RTPPacket packet)
    {
        EnsurePacketAnalyzer()?.Analyze(index, mediaTypes, packet);
    }

    /// <summary>
    /// Every packet is analyzed first. Packets that IsErrorCorrectionFrameSupported accepts are not
    /// forwarded here; the frame path delivers them instead. All other packets pass through a gap
    /// filter kept per (track index, media type), created on the first packet with 20 as its
    /// constructor argument.
    /// </summary>
    protected virtual void OnPacketReceived(int index, IPEndPoint remoteEndPoint, SDPMediaTypesEnum mediaTypes, RTPPacket packet)
    {
        AnalyzeRtpPacket(index, mediaTypes, packet);
        if (!IsErrorCorrectionFrameSupported(index, mediaTypes, packet))
        {
            var packetInfo = (index, mediaTypes);
            if (!_sequenceNumberCorrectors.TryGetValue(packetInfo, out var rtpSequenceNumberGapFilter))
            {
                rtpSequenceNumberGapFilter = new RtpSequenceNumberGapFilter(20, _logger);
                _sequenceNumberCorrectors[packetInfo] = rtpSequenceNumberGapFilter;
            }
            var processedPacket = rtpSequenceNumberGapFilter.ProcessPacket(packet);
            InvokeOnReceived(index, mediaTypes, processedPacket);
        }
    }

    /// <summary>
    /// One H.264 frame corrector per video track index, built with the remote SSRC that the track
    /// has when the corrector is created.
    /// </summary>
    private readonly ConcurrentDictionary<int, H264FrameErrorCorrection> _frameErrorCorrections = new ConcurrentDictionary<int, H264FrameErrorCorrection>();

    /// <summary>
    /// Keyed by index and media type, so audio and video on the same index keep separate sequence
    /// state.
    /// </summary>
    private readonly ConcurrentDictionary<(int, SDPMediaTypesEnum), RtpSequenceNumberGapFilter>
        _sequenceNumberCorrectors = new ConcurrentDictionary<(int, SDPMediaTypesEnum), RtpSequenceNumberGapFilter>();

    /// <summary>
    /// Acts only on H.264 frames while the correction layer is on. Each frame is turned back into
    /// RTP packets carrying the given timestamp, and each packet is raised as video. Other codecs
    /// are ignored here because OnPacketReceived already forwarded their packets.
    /// </summary>
    protected void RtpSessionOnVideoFrameReceivedByIndex(int index, IPEndPoint ipEndPoint, uint rtpTimestamp, byte[] frame, VideoFormat format)
    {
        if (format.Codec == VideoCodecsEnum.H264 && _useFrameErrorCorrectionLayer)
        {
            // GetOrAdd after a failed lookup means that racing frames still end up sharing one
            // stored corrector per index.
            if (!_frameErrorCorrections.TryGetValue(index, out var h264FrameErrorCorrection))
                h264FrameErrorCorrection = _frameErrorCorrections.GetOrAdd(index,
                    _index => new H264FrameErrorCorrection(_logger, format.FormatID, _RtpSession.VideoStreamList[_index].RemoteTrack.Ssrc));

            var rtpPackets = h264FrameErrorCorrection.GetRtpPacketFromFrame(frame, rtpTimestamp);
            foreach (var rtpPacket in rtpPackets)
                InvokeOnReceived(index, SDPMediaTypesEnum.video, rtpPacket);
        }
    }

    /// <summary>
    /// RTX packets skip the analyzer and the gap filter and go straight to subscribers.
    /// </summary>
    protected void OnRtxPacketReceived(int index, IPEndPoint ipEndPoint, SDPMediaTypesEnum mediaTypes, RtxRtpPacket packet)
    {
        _logger.LogDebug($"received rtx packet: {packet.Header.SequenceNumber}");
        InvokeOnReceived(index, mediaTypes, packet);
    }

    /// <summary>
    /// Builds a generic NACK for sequenceNo, with a lost-packet bitmask derived from count,
    /// addressed from the local to the remote SSRC of the audio or video track at index. It sends
    /// the NACK wrapped in a compound packet with an empty receiver report. Other media types send
    /// nothing.
    /// </summary>
    public void SendNack(int index, SDPMediaTypesEnum mediaTypes, ushort sequenceNo, int count)
    {
        uint localSsrc;
        uint remoteSsrc;
        if (mediaTypes == SDPMediaTypesEnum.video)
        {
            var videoStream = _RtpSession.VideoStreamList[index];
            localSsrc  = videoStream.LocalTrack.Ssrc;
            remoteSsrc = videoStream.RemoteTrack.Ssrc;
        }
        else if (mediaTypes == SDPMediaTypesEnum.audio)
        {
            var audioStream = _RtpSession.AudioStreamList[index];
            localSsrc  = audioStream.LocalTrack.Ssrc;
            remoteSsrc = audioStream.RemoteTrack.Ssrc;
        }
        else
            return;


        var mask = BitExtensions.CreateBLPMask(count);
        var nackReport = TalkRTCPFeedback.CreateNACK(localSsrc, remoteSsrc, sequenceNo, mask);
        var talkRTCPCompoundPacket = new TalkRTCPCompoundPacket(new TalkRTCPReceiverReport(localSsrc, new List<ReceiverReportBase>()), null) { Feedback = nackReport };
        _RtpSession.SendRtcpRaw(index, SDPMediaTypesEnum.video, talkRTCPCompoundPacket.GetBytes());
    }

    /// <summary>
    /// Drops the audio when EnsureConnected returns false.
    /// </summary>
    public async Task SendAudio(uint durationRtpUnits, byte[] data)
    {
        if (!await EnsureConnected())
            return;
        _RtpSession.SendAudio(durationRtpUnits, data);
    }

    /// <summary>
    /// Sends one bitrate message on each video stream. When TMMBR is supported it is TMMBR with the
    /// per-track rate; otherwise it is REMB with the session-wide total. Only the TMMBR flag picks
    /// the branch.
    /// </summary>
    protected void UpdateRemoteBitrate()
    {
        if (_isTmmbrSupported)
            foreach (var videoStream in _RtpSession.VideoStreamList)
            {
                var msg = CreateTmmbrReport(videoStream);
                videoStream.SendRtcpRaw(msg.GetBytes());
            }
        else
            foreach (var videoStream in _RtpSession.VideoStreamList)
            {
                var msg = CreateRembReport(videoStream);
                videoStream.SendRtcpRaw(msg.GetBytes());
            }
    }

    /// <summary>
    /// Encodes currentBitRatePerTrack into the TMMBR value through BitExtensions.CreateTMMBR.
    /// </summary>
    private TalkRTCPFeedback CreateTmmbrReport(VideoStream videoStream)
    {
        var localTalkTrackSsrc  = videoStream.LocalTrack.Ssrc;
        var remoteTalkTrackSsrc = videoStream.RemoteTrack.Ssrc;
        BitExtensions.CreateTMMBR(currentBitRatePerTrack, out uint tmmbr);
        var msg                 = TalkRTCPFeedback.CreateTMMBR(localTalkTrackSsrc, remoteTalkTrackSsrc, tmmbr);
        return msg;
    }

    /// <summary>
    /// The REMB value is CurrentBitRate, for example 1,800,000 per track with 2 video streams gives
    /// 3,600,000, and the SSRC list holds only this stream's remote SSRC.
    /// </summary>
    private RembReport CreateRembReport(VideoStream videoStream)
    {
        var localTalkTrackSsrc  = videoStream.LocalTrack.Ssrc;
        var remoteTalkTrackSsrc = videoStream.RemoteTrack.Ssrc;
        var msg                 = new RembReport(localTalkTrackSsrc, new List<long> { remoteTalkTrackSsrc }, CurrentBitRate);
        return msg;
    }

    /// <summary>
    /// These per-track bounds and starting value are the range within which UpdateBweByReport moves
    /// currentBitRatePerTrack.
    /// </summary>
    protected virtual uint maxBitRatePerTrack { get; } = 2_400_000;

    protected virtual uint minBitRatePerTrack { get; } = 1_000_000;

    protected virtual uint currentBitRatePerTrack { get; set; } = 1_800_000;

    /// <summary>
    /// Session-wide values are the per-track value times the number of video streams.
    /// </summary>
    private uint CurrentBitRate => (uint)(currentBitRatePerTrack * _RtpSession.VideoStreamList.Count);
    private uint MaxBitrate     => (uint)(maxBitRatePerTrack     * _RtpSession.VideoStreamList.Count);
    private uint MinBitrate     => (uint)(minBitRatePerTrack     * _RtpSession.VideoStreamList.Count);

    /// <summary>
    /// Overriding this to false makes UpdateBweByReport ignore all reports.
    /// </summary>
    protected virtual bool     UpdateBitrateByReportsStats       { get; } = true;
    /// <summary>
    /// The bitrate changes at most once per interval; reports arriving in between are only
    /// collected.
    /// </summary>
    private readonly TimeSpan  MinUpdateBitRateInterval          = TimeSpan.FromSeconds(10);
    private          DateTime  _lastUpdateBitRateDate            = DateTime.MinValue;
    /// <summary>
    /// Periodic key frame requests are spaced by MaxUpdateKeyFrameInterval. No request of any kind
    /// fires within MinUpdateKeyFrameInterval of the previous one.
    /// </summary>
    protected virtual TimeSpan MaxUpdateKeyFrameInterval         { get; set; } = TimeSpan.FromSeconds(4);
    protected         TimeSpan MinUpdateKeyFrameInterval         = TimeSpan.FromSeconds(2);
    /// <summary>
    /// Holds the reports gathered since the last evaluation. It is swapped for a fresh bag each
    /// time the reports are evaluated.
    /// </summary>
    private ConcurrentBag<RTCPCompoundPacket> _lastReports = new ConcurrentBag<RTCPCompoundPacket>();
    /// <summary>
    /// Loops until _isDisposed becomes nonzero. Each pass asks for an unforced key frame, then
    /// waits until MaxUpdateKeyFrameInterval after the last request. With 4 s, a request made 1 s
    /// ago gives a 3 s wait, and a deadline that has already passed gives the full 4 s.
    /// </summary>
    protected async Task StartPeriodicRequestKeyFrame()
    {
        while (_isDisposed == 0)
        {
            await InternalKeyFrameRequested(false);
            var diff = _lastUpdateKeyFrameRequestDate.Add(MaxUpdateKeyFrameInterval) - DateTime.Now;
            diff = diff > TimeSpan.Zero ? diff : MaxUpdateKeyFrameInterval;
            await Task.Delay(diff);
        }
    }

    /// <summary>
    /// A call within 2 s (MinUpdateKeyFrameInterval) of the last request does nothing, even when
    /// forced. Otherwise a forced call fires at once, while an unforced one fires only after 4 s
    /// (MaxUpdateKeyFrameInterval). A PLI 3 s after the last request therefore fires, but a
    /// periodic tick at 3 s doesn't. Without subscribers the date isn't updated. The date is set
    /// before the handler is awaited, so a slow or failing handler still counts as a request.
    /// </summary>
    protected async Task InternalKeyFrameRequested(bool force = false)
    {
        try
        {
            if (_lastUpdateKeyFrameRequestDate.Add(MinUpdateKeyFrameInterval) > DateTime.Now)
                return;
            if (OnKeyFrameRequested is not null && (_lastUpdateKeyFrameRequestDate.Add(MaxUpdateKeyFrameInterval) < DateTime.Now || force))
            {
                _lastUpdateKeyFrameRequestDate = DateTime.Now;
                await OnKeyFrameRequested();
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Ошибка обновления KeyFrame");
        }
    }

    protected void InternalDisconnect() => OnDisconnected?.Invoke();

    private void LogReceivedRtcpReport(int index, SDPMediaTypesEnum mediaType, RTCPCompoundPacket packet)
    {
        _logger.LogTrace("{mediaType} {index} received report: {summary}", mediaType, index, packet.GetDebugSummary());
    }

    /// <summary>
    /// Trace-logs the report, then sends its bytes on the session for that track and media type.
    /// </summary>
    protected void LogSendRtpReport(int index, SDPMediaTypesEnum mediaType, RTCPCompoundPacket packet)
    {
        _logger.LogTrace("{mediaType} {index} send report: {summary}", mediaType, index, packet.GetDebugSummary());
        _RtpSession.SendRtcpRaw(index, mediaType, packet.GetBytes());
    }

    /// <summary>
    /// Only an audio timeout raises OnDisconnected; a video timeout is only logged.
    /// </summary>
    protected void OnMediaConnectionTimeout(SDPMediaTypesEnum mediaType)
    {
        _logger.LogWarning("connection timeout for {mediaType}", mediaType);
        if (mediaType == SDPMediaTypesEnum.audio)
            RaiseDisconnectedEvent();
    }

    protected void RaiseDisconnectedEvent()
    {
        OnDisconnected?.Invoke();
    }

    /// <summary>
    /// Returns null and stays uninitialized until the session exists and has video, so a later call
    /// tries again. Remote generic NACK support gets a NackAnalyzer. Otherwise PLI support gets a
    /// NackPliAnalyzer plus the frame correction layer, and with neither only the correction layer
    /// is turned on. TMMBR is preferred over REMB, and either one subscribes UpdateBweByReport to
    /// session reports.
    /// </summary>
    protected IRtpNackAnalyzer EnsurePacketAnalyzer()
    {
        if (isRtpSessionInit)
            return _rtpNackAnalyzer;

        if (_RtpSession is null || !_RtpSession.HasVideo)
            return null;
        if (_RtpSession.RemoteDescription.IsNackPliSupported())
            PliSupported = true;

        if (_RtpSession?.RemoteDescription?.IsNackSupported() == true)
            _rtpNackAnalyzer = new NackAnalyzer(_logger, this);
        else if (PliSupported)
        {
            _rtpNackAnalyzer              = new NackPliAnalyzer(_logger, this);
            _useFrameErrorCorrectionLayer = true;
        }
        else
            _useFrameErrorCorrectionLayer = true;


        if (_RtpSession.RemoteDescription.IsTmmbrSupported())
        {
            _isTmmbrSupported                      =  true;
            _RtpSession.OnReceiveReportByIndex     += UpdateBweByReport;
        }
        else if (_RtpSession.RemoteDescription.IsRembSupported())
        {
            _isRembSupported                   =  true;
            _RtpSession.OnReceiveReportByIndex += UpdateBweByReport;
        }

        // Set only after the subscription above, so a sequential call can't subscribe twice.
        isRtpSessionInit = true;
        return _rtpNackAnalyzer;
    }

    /// <summary>
    /// Handles video reports only. Once MinUpdateBitRateInterval has passed since the last change,
    /// it averages FractionLost (RTCP's loss fraction out of 256) over the first reception block of
    /// every collected report. Below 2 the rate rises 10%; at 8 or more it falls 10%. Starting at
    /// 1,800,000 with low loss, the rate goes to 1,980,000, then 2,178,000, then 2,395,800, and
    /// then is capped at 2,400,000. Without a change the date stays, so the next video report is
    /// evaluated on its own.
    /// </summary>
    private void UpdateBweByReport(int index, IPEndPoint ipEndPoint, SDPMediaTypesEnum mediaTypesEnum, RTCPCompoundPacket packet)
    {
        if (mediaTypesEnum != SDPMediaTypesEnum.video || !UpdateBitrateByReportsStats)
            return;
        _lastReports.Add(packet);
        if (DateTime.Now < _lastUpdateBitRateDate.Add(MinUpdateBitRateInterval))
            return;
        // The bag is replaced before it is read, so reports that arrive meanwhile go into the new
        // bag.
        var        lastReports = _lastReports;
        _lastReports = new ConcurrentBag<RTCPCompoundPacket>();
        var reports = lastReports.Select(x => x?.SenderReport?.ReceptionReports?.FirstOrDefault())
                                 .Concat(lastReports.Select(x => x?.ReceiverReport?.ReceptionReports?.FirstOrDefault()))
                                 .Where(x => x != null)
                                 .ToList();
        if (!reports.Any())
            return;
        var       avgLeft = reports.Average(x => x.FractionLost);
        var       newSize = currentBitRatePerTrack;
        if (avgLeft < 2)
        {
            // The clamp uses the per-track limits, since the value is per track.
            newSize = Math.Min((uint)(currentBitRatePerTrack * 1.1), maxBitRatePerTrack);
            newSize = Math.Max(newSize, minBitRatePerTrack);
        }
        else if (avgLeft >= 8)
        {
            newSize = Math.Min((uint)(currentBitRatePerTrack * 0.9), maxBitRatePerTrack);
            newSize = Math.Max(newSize, minBitRatePerTrack);
        }

        if (newSize != currentBitRatePerTrack)
        {
            _logger.LogInformation($"Обновление битрейта: {newSize} для одного трека");
            currentBitRatePerTrack = newSize;
            _lastUpdateBitRateDate = DateTime.Now;
            UpdateRemoteBitrate();
        }
    }

    /// <summary>
    /// Logs and raises the event; the stop and permission helpers below do the same for their own
    /// events.
    /// </summary>
    protected void RaiseScreenSharingStarted()
    {
        _logger.LogInformation("Запущен шаринг экрана");
        ScreenSharingStarted?.Invoke();
    }

    protected void RaiseScreenSharingStopped()
    {
        _logger.LogInformation("Остановлен шаринг экрана");
        ScreenSharingStopped?.Invoke();
    }

    protected void RaiseScreenSharingStatusChanged(bool isScreenSharingAllowed)
    {
        ScreenSharingPermissionChanged?.Invoke(isScreenSharingAllowed);
    }

    /// <summary>
    /// Returns true only for video packets whose payload type maps, on the local track at index, to
    /// H.264 while the correction layer is on.
    /// </summary>
    private bool IsErrorCorrectionFrameSupported(int index, SDPMediaTypesEnum mediaTypes, RTPPacket packet)
    {
        if (mediaTypes == SDPMediaTypesEnum.video && _useFrameErrorCorrectionLayer)
        {
            var sdpAudioVideoMediaFormat = _RtpSession.VideoStreamList[index].LocalTrack?.GetFormatForPayloadID(packet.Header.PayloadType);
            if (sdpAudioVideoMediaFormat != null && sdpAudioVideoMediaFormat.Value.ToVideoFormat().Codec == VideoCodecsEnum.H264)
                return true;
        }

        return false;
    }

    public abstract void NotifyScreenSharingStarted();
    public abstract void NotifyScreenSharingStopped();

    public abstract void NotifyScreenSharingPermissionChanged(bool isScreenSharingAllowed);

    /// <summary>
    /// Subclass hook that sends the actual key frame request; RequestKeyFrame calls it only while
    /// IsConnected is true.
    /// </summary>
    protected abstract Task RequestKeyFrameInternal();

    /// <summary>
    /// Gate for every send path; false makes the caller drop its packet or audio.
    /// </summary>
    protected abstract Task<bool> EnsureConnected();

    public abstract Task ReinitTrack(int streamIndex, SDPMediaTypesEnum mediaType);

    public abstract void SendRtpEvent(byte eventId, int duration);
}
