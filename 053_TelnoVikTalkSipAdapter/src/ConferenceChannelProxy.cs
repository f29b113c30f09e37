/*
 * Bridges one SIP channel and one conference. Audio RTP payloads from the call are forwarded to
 * the conference, and audio produced by the conference is sent back to the call. The constructor
 * subscribes all four handlers, and a disconnect on either side runs the same teardown: it
 * disposes both ends, unsubscribes the handlers and finally invokes the supplied callback.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.ConferenceTools.Conference;

namespace TelnoVik.Talk.SipAdapter;

public class ConferenceChannelProxy
{
    private readonly IChannel _sipCall;
    private readonly IConference _conference;
    private readonly Func<Task> _onConnectionDown;

    public ConferenceChannelProxy(
        IChannel sipCall,
        IConference conference,
        Func<Task> onConnectionDown)
    {
        _sipCall = sipCall;
        _conference = conference;
        _onConnectionDown = onConnectionDown;
        sipCall.OnRtpPacketReceived += SipCall_OnRtpPacketReceived;
        conference.OnAudioReady += Conference_OnAudioReady;
        sipCall.OnDisconnected += OnDisconnected;
        conference.OnDisconnected += OnConferenceDisconnected;
    }

    private void OnConferenceDisconnected()
    {
        OnDisconnected();
    }

    private void SipCall_OnRtpPacketReceived(int index, SIPSorcery.Net.SDPMediaTypesEnum mediaType, SIPSorcery.Net.RTPPacket rtpPacket)
    {
        // Non-audio media is dropped, and only the packet payload bytes, without the RTP header,
        // reach the conference.
        if (mediaType != SIPSorcery.Net.SDPMediaTypesEnum.audio)
            return;
        _conference.SendAudio(rtpPacket.Payload);
    }

    private void Conference_OnAudioReady(uint durationRtpUnits, byte[] data) => _sipCall.SendAudio(durationRtpUnits, data);

    private async Task OnDisconnected()
    {
        try
        {
            await _conference.DisposeAsync();
            _sipCall.Dispose();
            _sipCall.OnRtpPacketReceived -= SipCall_OnRtpPacketReceived;
            _conference.OnAudioReady -= Conference_OnAudioReady;
            _sipCall.OnDisconnected -= OnDisconnected;
            _conference.OnDisconnected -= OnConferenceDisconnected;
        }
        finally
        {
            // This runs in finally so the owner is notified of the drop even if disposing the
            // conference or the call throws.
            await _onConnectionDown.Invoke();
        }
    }
}
