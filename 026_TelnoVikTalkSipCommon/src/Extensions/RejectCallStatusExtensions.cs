/*
 * Translates the application's call-rejection reasons into SIPSorcery response status codes so
 * that they can be sent back to the SIP peer.
 */
using System;
using SIPSorcery.SIP;
using TelnoVik.Talk.Sip.Common.Sip;

namespace TelnoVik.Talk.Sip.Common.Extensions
{
    public static class RejectCallStatusExtensions
    {
        public static SIPResponseStatusCodesEnum ToSIPResponseStatusCodesEnum(this SipRejectStatusCode sipRejectStatusCode)
        {
            // Two reasons share one code: ServerTimeout is reported as 500 InternalServerError,
            // not as a timeout status. A user rejection becomes 486 BusyHere. Any value not listed
            // here, including an undefined enum value cast from an integer, throws
            // ArgumentOutOfRangeException rather than falling back to a default code.
            return sipRejectStatusCode switch
                {
                    SipRejectStatusCode.BadRequest           => SIPResponseStatusCodesEnum.BadRequest,
                    SipRejectStatusCode.NumberNotFound       => SIPResponseStatusCodesEnum.NotFound,
                    SipRejectStatusCode.InternalServerError  => SIPResponseStatusCodesEnum.InternalServerError,
                    SipRejectStatusCode.ServerTimeout        => SIPResponseStatusCodesEnum.InternalServerError,
                    SipRejectStatusCode.RejectedByUser       => SIPResponseStatusCodesEnum.BusyHere,
                    _                                        => throw new ArgumentOutOfRangeException(nameof(sipRejectStatusCode), sipRejectStatusCode, null)
                };
        }
    }
}
