/*
 * An exception that marks a rejected SIP call and carries the SIP response that goes with the
 * rejection.
 */
using System;
using SIPSorcery.SIP;

namespace TelnoVik.Talk.Sip.Common.Exceptions
{
    public class SipCallRejectedException : Exception
    {
        public SIPResponse Response { get; }

        public SipCallRejectedException(string message, SIPResponse response)
            : base(message)
        {
            Response = response;
        }
    }
}
