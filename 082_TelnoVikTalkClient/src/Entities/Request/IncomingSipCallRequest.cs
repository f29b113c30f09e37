/*
 * Body posted to connect an incoming SIP call: session, room, domain, PIN and call options.
 */
using System;

namespace TelnoVik.Talk.Client.Entities.Request
{
    public class IncomingSipCallRequest
    {
        public Guid SessionId { get; set; }
        public string RoomName { get; set; }
        public string DomainId { get; set; }
        public string PinCode { get; set; }
        public IncomingCallOption IncomingCallOption { get; set; }
    }
}
