/*
 * Runs a WebSocket server whose root path creates WebRTC peer connections offering PCMU and Opus
 * audio, and keeps the newest connection in _pc. RTP received on that connection is re-raised
 * through OnRtpPacketReceivedByIndex. Each Configure overload replaces that event's handler with
 * one that keeps only audio packets, counts them, and either relays the payload to another
 * RTCPeerConnection or passes the packet to a callback. SendAudio sends encoded audio through the
 * current connection and does nothing until a peer has connected. Dispose closes that connection
 * and then stops the server.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using SIPSorcery.Media;
using SIPSorcery.Net;
using SIPSorcery.net.RTP;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.Tools;
using WebSocketSharp.Server;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public class AudioProxy : IDisposable
{
    private readonly ILogger _logger;
    private readonly WebSocketServer _webSocketServer;
    /// <summary>
    /// Counts relayed audio packets; its OnSecond handler logs the counter name and count.
    /// </summary>
    RequestCounter _requestCounter;
    /// <summary>
    /// 960 RTP units is 20 ms at the 48000 Hz Opus clock and is used as the duration of every
    /// relayed payload.
    /// </summary>
    private readonly uint _opusDurationRtpUnits = 960;

    public AudioProxy(int webSocketPort, ILogger logger)
    {
        _requestCounter = new RequestCounter("AudioProxySend");
        _requestCounter.OnSecond += (name, count) => logger.LogInformation($"{name}:{count}");
        _logger = logger;
        X509Certificate2? cert = null;
        // Listens on all local IPv4 interfaces at the given port.
        _webSocketServer = new WebSocketServer(IPAddress.Any, webSocketPort);
        // Each WebSocket peer on the root path gets a factory that builds its peer connection
        // through CreatePeerConnection.
        _webSocketServer.AddWebSocketService<WebRTCWebSocketPeer>("/", (peer) => { peer.CreatePeerConnection = () => CreatePeerConnection(cert); });
        _webSocketServer.Start();
    }

    public void Configure(RTCPeerConnection rtcPeerConnection)
    {
        // Assignment with = replaces any handler set earlier, including one from the other
        // overload, so only the last Configure call takes effect.
        OnRtpPacketReceivedByIndex = (index, endPoint, mediaType, rtpPacket) =>
                                     {
                                         if (mediaType != SDPMediaTypesEnum.audio)
                                             return;
                                         _requestCounter.Request();
                                         // The payload is relayed unchanged and stamped with the
                                         // fixed 960-unit duration, whatever duration the incoming
                                         // packet covered.
                                         rtcPeerConnection!.SendAudio(_opusDurationRtpUnits, rtpPacket.Payload);
                                     };
    }

    public void SendAudio(uint durationRtpUnits, byte[] sample)
    {
        // Before any peer has connected, _pc is null and the sample is dropped.
        _pc?.SendAudio(durationRtpUnits, sample);
    }

    /// <summary>
    /// Arguments are the track index, the remote endpoint, the media type and the packet.
    /// </summary>
    public event Action<int, IPEndPoint, SDPMediaTypesEnum, RTPPacket> OnRtpPacketReceivedByIndex;

    public void Configure(Action<RTPPacket> onReceivePacket)
    {
        // Same filtering and counting as the other overload, but the whole packet goes to the
        // callback.
        OnRtpPacketReceivedByIndex = (index, endPoint, mediaType, rtpPacket) =>
                                     {
                                         if (mediaType != SDPMediaTypesEnum.audio)
                                             return;
                                         _requestCounter.Request();
                                         onReceivePacket.Invoke(rtpPacket);
                                     };
    }

    /// <summary>
    /// Each call overwrites _pc, so SendAudio and Dispose act only on the most recently created
    /// connection.
    /// </summary>
    private Task<RTCPeerConnection> CreatePeerConnection(X509Certificate2? cert)
    {
        var pc = new RTCPeerConnection(null);
        _pc = pc;

        // Payload type 0 is PCMU at 8000 Hz mono, and 111 is Opus at 48000 Hz stereo; the receive
        // logger below recognises these IDs.
        List<SDPAudioVideoMediaFormat> audioFormats = new List<SDPAudioVideoMediaFormat>
                                                      {
                                                          new(SDPMediaTypesEnum.audio, 0, "PCMU", 8000, 1), // pcmu
                                                          new(SDPMediaTypesEnum.audio, 111, "opus", 48000, 2) //opus
                                                      };

        // The false argument marks the track as local, offering the formats above.
        var audioTrack = new MediaStreamTrack(SDPMediaTypesEnum.audio, false, audioFormats);

        _pc.addTrack(audioTrack);

        // Only the failed state closes the connection; every other state change is just logged.
        _pc.onconnectionstatechange += async state =>
                                       {
                                           _logger.LogDebug($"Peer connection state change to {state}.");

                                           if (state == RTCPeerConnectionState.failed)
                                               pc.Close("ice disconnection");
                                       };
        // The class's own event is read at each packet, so a Configure call made after the
        // connection exists still receives its packets.
        _pc.OnRtpPacketReceivedByIndex += (Index, ipEndPoint, mediaType, rtpPacket) =>
                                          {
                                              OnRtpPacketReceivedByIndex?.Invoke(Index, ipEndPoint, mediaType, rtpPacket);
                                          };
        _pc.OnRtpPacketReceived += OnPcOnOnRtpPacketReceived;
        // Logs each negotiated format's details for diagnostics.
        _pc.OnAudioFormatsNegotiated += (formats) =>
                                        {
                                            foreach (var f in formats)
                                            {
                                                _logger.LogDebug($"{f.FormatName} {f.FormatID}  {f.Codec} {f.ChannelCount} {f.ClockRate} {f.Parameters} {f.RtpClockRate}");
                                            }
                                        };
        _pc.oniceconnectionstatechange += (state) => { _logger.LogDebug($"ICE connection state change to {state}."); };
        // Dumps the SDP whenever a local or a remote offer has just been set.
        _pc.onsignalingstatechange += () =>
                                      {
                                          if (_pc.signalingState == RTCSignalingState.have_local_offer)
                                          {
                                              _logger.LogDebug($"Local SDP set, type {_pc.localDescription.type}.");
                                              _logger.LogDebug(_pc.localDescription.sdp.ToString());
                                          }
                                          else if (_pc.signalingState == RTCSignalingState.have_remote_offer)
                                          {
                                              _logger.LogDebug($"Remote SDP set, type {_pc.remoteDescription.type}.");
                                              _logger.LogDebug(_pc.remoteDescription.sdp.ToString());
                                          }
                                      };
        // The connection is built synchronously, so an already completed task is returned.
        return Task.FromResult(_pc);
    }

    /// <summary>
    /// Labels the payload type only for the debug log; it does not affect forwarding.
    /// </summary>
    private void OnPcOnOnRtpPacketReceived(IPEndPoint ipEndPoint, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket)
    {
        string type = "";
        switch (rtpPacket.Header.PayloadType)
        {
            case 111:
                type = "audio";
                break;
            case 0:
                type = "audio";
                break;
            case 100:
                type = "video";
                break;
            case 107:
                type = "video";
                break;
            case 101:
                type = "video";
                break;
            default:
                type = "c.Header.PayloadType";
                break;
        }

        _logger.LogDebug($"Приняли пакет {type}({mediaType}) {rtpPacket.Header.SyncSource}");
        // Logs the main RTP header fields and the payload length for each packet.
        _logger.LogDebug($"Ssrc:{rtpPacket.Header.SyncSource} PayloadType:{rtpPacket.Header.PayloadType} " +
                         $"Timestamp:{rtpPacket.Header.Timestamp} " +
                         $"Version:{rtpPacket.Header.Version} " +
                         $"ReceivedTime:{rtpPacket.Header.ReceivedTime}" +
                         $"SequenceNumber:{rtpPacket.Header.SequenceNumber} " +
                         $"HeaderLen:{rtpPacket.Header.Length} " +
                         $"Len:{rtpPacket.Payload.Length} " +
                         $"MarkerBit:{rtpPacket.Header.MarkerBit}");
    }

    public void Dispose()
    {
        // The peer connection is closed before the server stops.
        _pc?.Close("disposed");
        _webSocketServer.Stop();
    }

    private RTCPeerConnection? _pc;
}
