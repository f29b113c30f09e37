/*
 * Async callback that receives a SipToConferenceBridgeSession.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.SipAdapter;

internal delegate Task OnBridgeSessionEnd(SipToConferenceBridgeSession bridgeSession);
