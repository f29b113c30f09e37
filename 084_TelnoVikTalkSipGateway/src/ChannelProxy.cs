/*
 * Bridges two media channels so each relays to the other: RTP packets, RTP events, key frame
 * requests, screen sharing start, stop and permission changes, and track re-initialisation after a
 * sync source change are all mirrored in the opposite direction. Extra watcher channels can be
 * attached to either side to receive a copy of the RTP packets that side produces. A disconnect
 * from either paired channel tears down both and fires the owner's callback. The constructor wires
 * every handler, so the proxy is live as soon as it is created and needs no separate start call.
 */
using System.Collections.Concurrent;

using SIPSorcery.Net;

using TelnoVik.Talk.Common.WebRtc;

namespace TelnoVik.Talk.SipGateway;

internal class ChannelProxy
{
    /// <summary>
    /// Subscriptions are symmetric, and each handler sends what one side raises to the other side
    /// only, never back to the side that raised it.
    /// </summary>
    public ChannelProxy(IChannel firstChannel, IChannel secondChannel, Func<Task> onConnectionDown)
    {
        _firstChannel = firstChannel;
        _secondChannel = secondChannel;
        _onConnectionDown = onConnectionDown;

        firstChannel.OnRtpPacketReceived += FirstChannel_OnRtpPacketReceived;
        secondChannel.OnRtpPacketReceived += SecondChannel_OnRtpPacketReceived;
        firstChannel.OnDisconnected += OnDisconnected;
        secondChannel.OnDisconnected += OnDisconnected;
        firstChannel.OnKeyFrameRequested += FirstChannelOnOnKeyFrameRequested;
        secondChannel.OnKeyFrameRequested += SecondChannelOnOnKeyFrameRequested;
        firstChannel.ScreenSharingStarted += FirstChannelOnScreenSharingStarted;
        secondChannel.ScreenSharingStarted += SecondChannelOnScreenSharingStarted;
        firstChannel.ScreenSharingStopped += FirstChannelOnScreenSharingStopped;
        secondChannel.ScreenSharingStopped += SecondChannelOnScreenSharingStopped;
        _firstChannel.ScreenSharingPermissionChanged += FirstChannelOnScreenSharingStatusChanged;
        _secondChannel.ScreenSharingPermissionChanged += SecondChannelOnScreenSharingStatusChanged;
        _firstChannel.TrackSyncSourceChanged += FirstChannelOnSyncSourceChanged;
        _secondChannel.TrackSyncSourceChanged += SecondChannelOnSyncSourceChanged;
        _firstChannel.RtpEventReceived += FirstChannelOnRtpEventReceived;
        _secondChannel.RtpEventReceived += SecondChannelOnRtpEventReceived;
    }

    /// <summary>
    /// Adds a channel that gets copies of packets arriving from the first channel. The dictionary
    /// serves as a set, so registering the same watcher twice keeps one entry and sends one copy
    /// per packet. The watcher removes itself from the set when it disconnects; it is not disposed
    /// here.
    /// </summary>
    public void RegisterFirstChannelWatcher(IChannel watcher)
    {
        firstChannelWatchers.TryAdd(watcher, null);
        watcher.OnDisconnected += () =>
        {
            firstChannelWatchers.TryRemove(watcher, out _);
            return Task.CompletedTask;
        };
    }

    /// <summary>
    /// Same as the first-side registration, except that the watcher gets copies of packets from the
    /// second channel.
    /// </summary>
    public void RegisterSecondChannelWatcher(IChannel watcher)
    {
        secondChannelWatchers.TryAdd(watcher, null);
        watcher.OnDisconnected += () =>
        {
            secondChannelWatchers.TryRemove(watcher, out _);
            return Task.CompletedTask;
        };
    }

    /// <summary>
    /// A key frame request raised by the second side is passed to the first side, which is the side
    /// whose packets the second one receives.
    /// </summary>
    private async Task SecondChannelOnOnKeyFrameRequested()
    {
        await _firstChannel.RequestKeyFrame();
    }

    private async Task FirstChannelOnOnKeyFrameRequested()
    {
        await _secondChannel.RequestKeyFrame();
    }

    /// <summary>
    /// Runs when either paired channel disconnects. Both channels are disposed and the handlers
    /// unsubscribed; the finally block makes sure the token source is cancelled and the owner's
    /// callback is awaited even if a dispose throws.
    /// </summary>
    private async Task OnDisconnected()
    {
        try
        {
            _secondChannel.Dispose();
            _firstChannel.Dispose();

            _firstChannel.OnRtpPacketReceived -= FirstChannel_OnRtpPacketReceived;
            _secondChannel.OnRtpPacketReceived -= SecondChannel_OnRtpPacketReceived;
            _firstChannel.OnDisconnected -= OnDisconnected;
            _secondChannel.OnDisconnected -= OnDisconnected;
            _firstChannel.OnKeyFrameRequested -= FirstChannelOnOnKeyFrameRequested;
            _secondChannel.OnKeyFrameRequested -= SecondChannelOnOnKeyFrameRequested;
            _firstChannel.ScreenSharingStarted -= FirstChannelOnScreenSharingStarted;
            _secondChannel.ScreenSharingStarted -= SecondChannelOnScreenSharingStarted;
            _firstChannel.ScreenSharingStopped -= FirstChannelOnScreenSharingStopped;
            _secondChannel.ScreenSharingStopped -= SecondChannelOnScreenSharingStopped;
            _firstChannel.ScreenSharingPermissionChanged -= FirstChannelOnScreenSharingStatusChanged;
            _secondChannel.ScreenSharingPermissionChanged -= SecondChannelOnScreenSharingStatusChanged;
        }
        finally
        {
            _cancellationTokenSource.Cancel();
            await _onConnectionDown();
        }
    }

    /// <summary>
    /// The paired channel is sent the packet first, then every watcher gets the same RTPPacket
    /// instance. Keys on a ConcurrentDictionary returns a snapshot, so watchers added or removed
    /// during the loop do not break the enumeration.
    /// </summary>
    private void SecondChannel_OnRtpPacketReceived(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket)
    {
        _firstChannel.SendRtpPacket(index, mediaType, rtpPacket);
        if (!secondChannelWatchers.Any())
            return;
        foreach (var watcher in secondChannelWatchers.Keys)
            watcher.SendRtpPacket(index, mediaType, rtpPacket);
    }

    private void FirstChannel_OnRtpPacketReceived(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket)
    {
        _secondChannel.SendRtpPacket(index, mediaType, rtpPacket);
        if (!firstChannelWatchers.Any())
            return;
        foreach (var watcher in firstChannelWatchers.Keys)
            watcher.SendRtpPacket(index, mediaType, rtpPacket);
    }

    private void FirstChannelOnScreenSharingStarted()
    {
        _secondChannel.NotifyScreenSharingStarted();
    }

    private void SecondChannelOnScreenSharingStarted()
    {
        _firstChannel.NotifyScreenSharingStarted();
    }

    private void FirstChannelOnScreenSharingStopped()
    {
        _secondChannel.NotifyScreenSharingStopped();
    }

    private void SecondChannelOnScreenSharingStopped()
    {
        _firstChannel.NotifyScreenSharingStopped();
    }

    private void SecondChannelOnScreenSharingStatusChanged(bool isScreenSharingAllowed)
    {
        _firstChannel.NotifyScreenSharingPermissionChanged(isScreenSharingAllowed);
    }

    private void FirstChannelOnScreenSharingStatusChanged(bool isScreenSharingAllowed)
    {
        _secondChannel.NotifyScreenSharingPermissionChanged(isScreenSharingAllowed);
    }

    /// <summary>
    /// When a track on the first side changes its sync source, the matching track on the second
    /// side is re-initialised with the same stream index and media type.
    /// </summary>
    private async Task FirstChannelOnSyncSourceChanged(int streamIndex, SDPMediaTypesEnum mediaType)
    {
        await _secondChannel.ReinitTrack(streamIndex, mediaType);
    }

    private async Task SecondChannelOnSyncSourceChanged(int streamIndex, SDPMediaTypesEnum mediaType)
    {
        await _firstChannel.ReinitTrack(streamIndex, mediaType);
    }

    /// <summary>
    /// RTP events are relayed as event id and duration only; watchers get no copy of them.
    /// </summary>
    private void FirstChannelOnRtpEventReceived(byte eventId, int duration)
    {
        _secondChannel.SendRtpEvent(eventId, duration);
    }

    private void SecondChannelOnRtpEventReceived(byte eventId, int duration)
    {
        _firstChannel.SendRtpEvent(eventId, duration);
    }

    private readonly IChannel _firstChannel;
    private readonly Func<Task> _onConnectionDown;
    private readonly IChannel _secondChannel;
    private readonly CancellationTokenSource _cancellationTokenSource = new();

    /// <summary>
    /// Used as concurrent sets: only the keys matter and every value is null.
    /// </summary>
    private readonly ConcurrentDictionary<IChannel, object?> firstChannelWatchers = new();
    private readonly ConcurrentDictionary<IChannel, object?> secondChannelWatchers = new();
}
