/*
 * Call contract built on IChannel. It exposes identifiers, numbers, codec information, remote
 * endpoints, state flags and a mutable attribute dictionary, along with async init, accept and
 * connect steps, rejection, and hangup and connected events.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

using SIPSorcery.SIP;

using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Sip.Common.Codecs;

namespace TelnoVik.Talk.Sip.Common.Sip;

public interface ISipCall : IChannel
{
    public string CallId { get; }
    SipCodecsInformation SipCodecsInformation { get; }
    string               SipNumber             { get; }
    string              PinCode               { get; }
    string               Contact               { get; }
    string               FromNumber            { get; }
    Task                 InitCall();
    Task AcceptCall();
    Task<bool> CreateConnection();
    void RejectCall(RejectCallStatus rejectionCallStatus);
    event Hangup? OnHangup;
    event Connected? OnConnected;
    /// <summary>
    /// The Obsolete attribute makes the compiler warn wherever SetSessionIdContext is called.
    /// </summary>
    [Obsolete("Избавиться от метода и от sessionId, перейти на CallID")]
    void SetSessionIdContext(string sessionId);
    IPAddress RemoteIpAddress { get; }
    IPEndPoint IpEndPoint { get; }
    bool IsCallActive { get; }
    bool HasReceivedRtpReports { get; }
    Dictionary<string, object> Attributes { get; }
}
