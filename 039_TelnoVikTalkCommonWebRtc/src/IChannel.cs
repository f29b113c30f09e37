/*
 * Declares a media channel's contract: sending, retransmitting and NACK-ing RTP packets, key-frame
 * requests, screen-sharing notifications, RTP events and audio. It also declares events for
 * received packets, disconnects and track changes. INetworkEndpointResolver turns a fallback IP or
 * host name into an endpoint string.
 */
using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc;

public delegate void OnRtpPacketReceived(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket);

public delegate Task OnDisconnected();

public interface IChannel : IDisposable
{
    /// <summary>
    /// NackPliAnalyzer checks this before counting losses, so gaps while disconnected never trigger
    /// a key frame.
    /// </summary>
    bool IsConnected { get; }

    Task RequestKeyFrame();

    event Func<Task> OnKeyFrameRequested;
    event OnRtpPacketReceived OnRtpPacketReceived;
    event Action ScreenSharingStarted;
    event Action ScreenSharingStopped;
    event Action<bool> ScreenSharingPermissionChanged;
    event Func<int, SDPMediaTypesEnum, Task> TrackSyncSourceChanged;
    event Action<byte, int> RtpEventReceived;

    void NotifyScreenSharingStarted();

    void NotifyScreenSharingStopped();

    void NotifyScreenSharingPermissionChanged(bool isScreenSharingAllowed);

    Task SendRtpPacket(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket);

    Task RetransmitRtpPacket(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket);

    event OnDisconnected OnDisconnected;

    void SendNack(int index, SDPMediaTypesEnum mediaTypes, ushort sequenceNo, int count);

    Task ReinitTrack(int streamIndex, SDPMediaTypesEnum mediaType);

    void SendRtpEvent(byte eventId, int duration);

    Task SendAudio(uint durationRtpUnits, byte[] data);
}

public interface INetworkEndpointResolver
{
    ValueTask<string> ResolveIpOrHostNameEndpoint(string fallbackIpOrHostName);
}
