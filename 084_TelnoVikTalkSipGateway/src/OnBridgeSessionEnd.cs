/*
 * Declares an async callback type that receives one SIP-to-WebRTC bridge session.
 */
namespace TelnoVik.Talk.SipGateway;

internal delegate Task OnBridgeSessionEnd(SipToWebRtcBridgeSession bridgeSession);
