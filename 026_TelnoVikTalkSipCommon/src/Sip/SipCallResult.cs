/*
 * Response status code and reason text returned for an incoming call.
 */
using SIPSorcery.SIP;

namespace TelnoVik.Talk.Sip.Common.Sip;

public record SipCallResult(SIPResponseStatusCodesEnum StatusCode, string Message);
