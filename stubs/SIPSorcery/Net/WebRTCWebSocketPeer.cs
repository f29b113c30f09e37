// Stand-in for SIPSorcery (not served by any registry), added for part 043: the WebSocket signalling behaviour that
// serves one WebRTC peer per client: on open it builds the peer, sends the SDP offer as JSON, and applies the client's
// answer (and ICE candidates) when they arrive.
using System;
using System.Text.Json;
using System.Threading.Tasks;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace SIPSorcery.Net
{
    public class WebRTCWebSocketPeer : WebSocketBehavior
    {
        private RTCPeerConnection _pc;

        public Func<Task<RTCPeerConnection>> CreatePeerConnection { get; set; }

        public RTCPeerConnection RTCPeerConnection => _pc;

        protected override void OnOpen()
        {
            _pc = CreatePeerConnection().GetAwaiter().GetResult();
            _pc.onicecandidate += candidate =>
            {
                if (State == WebSocketState.Open)
                {
                    Send(JsonSerializer.Serialize(new { candidate = "candidate:" + candidate.candidate, candidate.sdpMid, candidate.sdpMLineIndex }));
                }
            };
            var offer = _pc.createOffer();
            _pc.setLocalDescription(offer).GetAwaiter().GetResult();
            Send(offer.toJSON());
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            if (_pc == null) return;
            if (RTCSessionDescriptionInit.TryParse(e.Data, out var description))
            {
                var result = _pc.setRemoteDescription(description);
                if (result != SetDescriptionResultEnum.OK)
                {
                    _pc.Close("Failed to set remote description: " + result);
                    Context.WebSocket.Close();
                }

                return;
            }

            try
            {
                var candidate = JsonSerializer.Deserialize<RTCIceCandidateInit>(e.Data);
                if (!string.IsNullOrEmpty(candidate?.candidate)) _pc.addIceCandidate(candidate);
            }
            catch (JsonException)
            {
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            _pc?.Close("remote party closed the web socket");
        }
    }
}
