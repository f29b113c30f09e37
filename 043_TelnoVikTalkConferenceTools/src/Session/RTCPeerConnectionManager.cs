/*
 * Runs one WebRTC peer connection for a conference session whose signalling arrives as Jingle.
 * ProcessInitSession turns the session-initiate Jingle into an SDP offer, creates the connection,
 * applies the offer and builds an answer with NACK, PLI and REMB feedback enabled.
 * ProcessAcceptResult then applies that stored answer as the local description. ProcessAddSources
 * and ProcessLeft rewrite the current remote SDP and keep a per-owner SSRC map that
 * GetRemoteAudioSsrsc reads. State changes raise OnAccepted and OnDisconnected, and when video
 * reception is on, connecting or a source change sends REMB reports on every video stream.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.Common.WebRtc.Extensions;
using TelnoVik.Talk.Common.WebRtc.Rtcp;
using TelnoVik.Talk.ConferenceTools.Extensions;
using TelnoVik.Talk.ConferenceTools.SDP;
using TelnoVik.Talk.ConferenceTools.Session.CustomStanza;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class RTCPeerConnectionManager : IAsyncDisposable
{
    /// <summary>
    /// REMB sending is hooked to both events only when ReceiveVideo is set; without it no REMB
    /// report is ever sent.
    /// </summary>
    public RTCPeerConnectionManager(ICertificateManager certificateManager, Action<RTCPeerConnection>? initRtcPeerConnectionAction, RTCPeerConnectionOptions rtcPeerConnectionOptions, ILogger logger)
    {
        _certificateManager = certificateManager;
        _logger = logger;
        _initRTCPeerConnectionAction = initRtcPeerConnectionAction;
        _rtcPeerConnectionOptions = rtcPeerConnectionOptions;
        if (_rtcPeerConnectionOptions.ReceiveVideo)
        {
            OnAccepted += SendRembReportsByVideoStreams;
            OnSourcesChanged += SendRembReportsByVideoStreams;
        }
    }

    public RTCPeerConnectionOptions Options => _rtcPeerConnectionOptions;

    public event Func<Task>? OnAccepted;
    public event Func<Task>? OnDisconnected;
    public event Func<Task>? OnSourcesChanged;

    public void SendAudio(uint durationRtpUnits, byte[] sample)
    {
        // Samples are dropped unless the connection exists and is connected, so calls before
        // ProcessInitSession do nothing.
        if (_pc?.connectionState == RTCPeerConnectionState.connected)
            _pc.SendAudio(durationRtpUnits, sample);
    }

    /// <summary>
    /// Returns an object with unset fields unless connected; Remote keeps only audio-kind
    /// capabilities and falls back to an empty array, and the header extensions to an empty
    /// dictionary, when there is no remote audio track.
    /// </summary>
    public UserSessionAudioFormats GetAudioFormats()
    {
        var result = new UserSessionAudioFormats();
        if (_pc?.connectionState == RTCPeerConnectionState.connected)
        {
            result.Local = _pc.AudioStream.GetSendingFormat().ToAudioFormat().WithParsedCoded();
            result.Remote = _pc.AudioRemoteTrack?.Capabilities.Where(x => x.Kind == SDPMediaTypesEnum.audio).Select(x => x.ToAudioFormat().WithParsedCoded()).ToArray() ?? Array.Empty<AudioFormat>();
            result.RemoteHeaderExtensions = _pc.AudioRemoteTrack?.HeaderExtensions ?? new Dictionary<int, SIPSorcery.net.RTP.RTPHeaderExtension>();
        }

        return result;
    }

    /// <summary>
    /// Requires ProcessInitSession first. The new sources are merged into the current remote SDP
    /// text and reapplied as an offer; if that is rejected the exception leaves the owner map
    /// unchanged and no event is raised.
    /// </summary>
    public void ProcessAddSources(Dictionary<string, SdpSourcesInfo> sourcesMap, Dictionary<string, MediaSsrc> sourcesByOwnerMap)
    {
        var sdp = SDPConverter.AddSourcesToMedia(_pc!.remoteDescription.sdp.ToString(), sourcesMap);
        var result = _pc.setRemoteDescription(new RTCSessionDescriptionInit
        {
            type = RTCSdpType.offer,
            sdp = sdp
        });
        if (result != SetDescriptionResultEnum.OK)
            throw new Exception($"Не удалось выполнить setRemoteDescription , {result}. При добавлении нового источника");

        foreach (var source in sourcesByOwnerMap)
            _sessionRemoteSourcesByOwnerMap.AddOrUpdate(source.Key, _ => source.Value, (_, _) => source.Value);

        OnSourcesChanged?.Invoke();
    }

    public uint[] GetRemoteAudioSsrsc(string sourceId)
    {
        // An unknown owner yields an empty array; otherwise each stored string is parsed, e.g.
        // ["1234"] gives [1234u], and uint.Parse throws on a non-numeric entry.
        if (!_sessionRemoteSourcesByOwnerMap.TryGetValue(sourceId, out var value))
            return [];
        return Array.ConvertAll(value.AudioSsrcs, uint.Parse);
    }

    public void ProcessLeft(string sourceId)
    {
        // The owner is removed before the SDP is changed, so an unknown owner returns with no SDP
        // change, and a failed setRemoteDescription still leaves the owner removed.
        if (!_sessionRemoteSourcesByOwnerMap.TryRemove(sourceId, out var value))
            return;
        var sdp = SDPConverter.RemoveSourcesFromMedia(_pc!.remoteDescription.sdp.ToString(), value);
        var result = _pc.setRemoteDescription(new RTCSessionDescriptionInit
        {
            type = RTCSdpType.offer,
            sdp = sdp
        });
        if (result != SetDescriptionResultEnum.OK)
            throw new Exception($"Не удалось выполнить setRemoteDescription , {result}. При удаление исчточников для {sourceId}");
        OnSourcesChanged?.Invoke();
    }

    /// <summary>
    /// Each call creates a new connection and replaces the previous one; the current UTC tick count
    /// is handed to the converter as a string.
    /// </summary>
    public RTCSessionDescriptionInit ProcessInitSession(CustomStanza.Jingle initJingle)
    {
        var sdp = SDPConverter.InitJingleToSdp(initJingle, DateTime.UtcNow.Ticks.ToString(), out var initRemoteSourcesMap);

        CreatePeerConnection();

        var result = _pc!.setRemoteDescription(new RTCSessionDescriptionInit
        {
            type = RTCSdpType.offer,
            sdp = sdp
        });

        if (result != SetDescriptionResultEnum.OK)
            throw new Exception($"Не удалось выполнить setRemoteDescription , {result}");

        // The owner map is replaced wholesale by the sources found in the initiate Jingle,
        // discarding earlier entries.
        _sessionRemoteSourcesByOwnerMap = new ConcurrentDictionary<string, MediaSsrc>(initRemoteSourcesMap);

        // The answer is kept because ProcessAcceptResult applies it later.
        _webRtcAnswer = _pc.createAnswer(null);

        var answerSdp = SIPSorcery.Net.SDP.ParseSDPDescription(_webRtcAnswer.sdp);

        answerSdp.EnableNack();
        answerSdp.EnableNackPli();
        answerSdp.EnableRemb();

        // The edited SDP is written back into the stored answer, so the returned object and the
        // one later set as local description carry the same feedback lines.
        _webRtcAnswer.sdp = answerSdp.ToString();

        return _webRtcAnswer;
    }

    /// <summary>
    /// Must follow ProcessInitSession; it applies the answer that call stored.
    /// </summary>
    public async Task ProcessAcceptResult()
    {
        await _pc!.setLocalDescription(_webRtcAnswer);
        _logger.LogDebug("Answer sdp:{sdp}", _webRtcAnswer.sdp);
    }

    private void CreatePeerConnection()
    {
        // The certificate comes from the manager, and ICE is told to include all interface
        // addresses.
        try
        {
            var certificate = _certificateManager.GetOrCreate();

            var configuration = new RTCConfiguration
            {
                certificates2 =
                [
                    new RTCCertificate2
                    {
                        Certificate = certificate.Certificate,
                        PrivateKey = certificate.PrivateKey
                    }
                ],
                X_ICEIncludeAllInterfaceAddresses = true,
            };

            _pc = new RTCPeerConnection(configuration);
            _pc.OnRtpClosed += message =>
            {
                _logger.LogDebug("Закрытие RTP-соедиенения: {message}", message);
            };

            // The caller's init action runs before any track is added, so it sees a connection
            // with no tracks.
            _initRTCPeerConnectionAction?.Invoke(_pc);

            var localVideoTracks = GetDefaultLocalVideoTracks();
            foreach (var track in localVideoTracks)
            {
                _pc.addTrack(track);
            }

            var localAudioTracks = GetDefaultLocalAudioTracks();
            foreach (var localAudioTrack in localAudioTracks)
            {
                _pc.addTrack(localAudioTrack);
            }

            // An ICE candidate error closes the connection synchronously inside the handler.
            _pc.onicecandidateerror += (_, message) =>
            {
                _logger.LogError("Ошибка для ice candidate:{message}", message);
                Stop().GetAwaiter().GetResult();
            };

            _pc.GetRtpChannel().OnStunMessageReceived += (msg, endPoint, _) =>
            {
                _logger.LogDebug("STUN {messageType} получен от {endPoint}.", msg.Header.MessageType, endPoint);
            };
            _pc.oniceconnectionstatechange += state =>
            {
                _logger.LogDebug("ICE соедиенение сменило статус на {state}.", state);
            };
            _pc.onsignalingstatechange += () =>
            {
                if (_pc.signalingState == RTCSignalingState.have_local_offer)
                    _logger.LogDebug("Локальный SDP:{sdp}", _pc.localDescription.sdp.ToString());
                else if (_pc.signalingState == RTCSignalingState.have_remote_offer)
                    _logger.LogDebug("Внешний SDP:{sdp}", _pc.remoteDescription.sdp.ToString());
            };

            // The local copy lets the handler close the connection it was attached to, even after
            // a later ProcessInitSession replaces _pc.
            var pc = _pc;
            _pc.onconnectionstatechange += state =>
            {
                _logger.LogDebug("WebRtc соедиенение сменилос статус на {state}.", state);
                // Failed raises OnDisconnected and then closes the connection; disconnected only
                // raises the event and leaves it open; connected raises OnAccepted.
                if (state == RTCPeerConnectionState.failed)
                {
                    _logger.LogInformation("Закрытие WebRtc. state = failed");
                    OnDisconnected?.Invoke();
                    pc.Close("Закрытие соединения");
                }

                if (state == RTCPeerConnectionState.disconnected)
                {
                    _logger.LogInformation("Закрытие WebRtc. state = disconnected");
                    OnDisconnected?.Invoke();
                }

                if (state == RTCPeerConnectionState.connected)
                {
                    OnAccepted?.Invoke();
                }
            };
        }
        catch (System.Security.Cryptography.CryptographicException excp)
        {
            _logger.LogError(excp, "Ошибка при обработке сертификата. {hresult}", excp.HResult);
            throw;
        }
        catch (Exception excp)
        {
            _logger.LogError(excp, "Ошибка при создании WebRtc-соединения");
            throw;
        }
    }

    private Task SendRembReportsByVideoStreams()
    {
        // One REMB report per video stream; all work is synchronous, so a completed task is
        // returned.
        foreach (var videoStream in _pc!.VideoStreamList)
        {
            var rembReport = CreateRembReport(videoStream);
            videoStream.SendRtcpRaw(rembReport.GetBytes());
        }

        return Task.CompletedTask;
    }

    private static RembReport CreateRembReport(SIPSorcery.net.RTP.VideoStream videoStream)
    {
        // The report's sender SSRC is the local track's, its single media SSRC the remote track's,
        // and the requested bitrate is fixed at 10_000_000 bps.
        var localTrackSsrc = videoStream.LocalTrack.Ssrc;
        var remoteTrackSsrc = videoStream.RemoteTrack.Ssrc;

        return new RembReport(localTrackSsrc, [remoteTrackSsrc], VideoReceptionBitrateBps);
    }

    private MediaStreamTrack[] GetDefaultLocalVideoTracks()
    {
        // SendLocalTracks true gives SendRecv, false gives RecvOnly; the audio track uses the same
        // rule.
        var streamStatus = _rtcPeerConnectionOptions.SendLocalTracks
            ? MediaStreamStatusEnum.SendRecv
            : MediaStreamStatusEnum.RecvOnly;
        // Offers VP9, VP8 and H264 as payload types 101, 100 and 107, all with a 90000 Hz clock.
        var videoList = new List<SDPAudioVideoMediaFormat>
        {
            new(SDPMediaTypesEnum.video, 101, "VP9", 90000, 1, "profile-id=0"),
            new(SDPMediaTypesEnum.video, 100, "VP8", 90000, 1),
            new(SDPMediaTypesEnum.video, 107, "H264", 90000, 1, "packetization-mode=1;level-asymmetry-allowed=1;profile-level-id=42e01f")
        };
        var videoTrack = new MediaStreamTrack(SDPMediaTypesEnum.video, false, videoList, streamStatus)
        {
            MaximumBandwidth = 1400
        };
        return [videoTrack];
    }

    private MediaStreamTrack[] GetDefaultLocalAudioTracks()
    {
        var streamStatus = _rtcPeerConnectionOptions.SendLocalTracks
            ? MediaStreamStatusEnum.SendRecv
            : MediaStreamStatusEnum.RecvOnly;
        // Opus at 48000 Hz with two channels as payload 111, and telephone-event at 8000 Hz as
        // payload 126.
        var audioList = new List<SDPAudioVideoMediaFormat>
        {
            new(SDPMediaTypesEnum.audio, 111, "opus", 48000, 2),
            new(SDPMediaTypesEnum.audio, 126, "telephone-event", 8000, 1)
        };
        var audioTrack = new MediaStreamTrack(SDPMediaTypesEnum.audio, false, audioList, streamStatus);
        return [audioTrack];
    }

    public async ValueTask DisposeAsync()
    {
        // Closes first, then disposes; both steps are skipped when no connection was ever created.
        await Stop();
        _logger.LogInformation("Остановка сессии");
        _pc?.Dispose();
    }

    /// <summary>
    /// Contains no await, so it finishes synchronously; with no connection it does nothing.
    /// </summary>
    public async Task Stop()
    {
        _pc?.Close("Закрытие WebRtc соединения");
    }

    private RTCPeerConnection? _pc;
    private readonly ICertificateManager _certificateManager;
    private readonly ILogger _logger;
    private readonly Action<RTCPeerConnection>? _initRTCPeerConnectionAction;
    private RTCSessionDescriptionInit? _webRtcAnswer;
    /// <summary>
    /// Starts empty so lookups and ProcessLeft work before a session exists; ProcessInitSession
    /// replaces it.
    /// </summary>
    private ConcurrentDictionary<string, MediaSsrc> _sessionRemoteSourcesByOwnerMap = new ConcurrentDictionary<string, MediaSsrc>();
    private readonly RTCPeerConnectionOptions _rtcPeerConnectionOptions;

    private const long VideoReceptionBitrateBps = 10_000_000;
}

/// <summary>
/// ReceiveVideo defaults to false and SendLocalTracks to true.
/// </summary>
public class RTCPeerConnectionOptions
{
    public bool ReceiveVideo { get; init; }
    public bool SendLocalTracks { get; init; } = true;
}
