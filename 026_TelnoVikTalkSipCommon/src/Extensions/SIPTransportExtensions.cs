/*
 * Extension methods that build a SIPTransport: each Add method binds a TLS, UDP or custom TCP
 * channel to the given port on every local IPv4 interface. EnableTraceLogs turns on the library's
 * tracing and forwards each traced request, response and retransmission to a logger at debug
 * level, tagged with the call ID. The certificate resolver is used only when the TLS channel is
 * created.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorcery.SIP;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.Sip.Common.Fork;

namespace TelnoVik.Talk.Sip.Common.Extensions;

public static class SIPTransportExtensions
{
    public static void AddSIPTLSChannel(this SIPTransport sipTransport, ICertificateResolver certificateResolver, int port)
    {
        // The certificate and its chain are resolved once, when the channel is added, and stay
        // fixed for the channel's lifetime.
        var (certificate, chain) = certificateResolver.ResolveServerCertificate();

        sipTransport.AddSIPChannel(
            new SIPTLSChannel(certificate, new IPEndPoint(IPAddress.Any, port), false, null, null, chain)
        );
    }

    public static void AddSIPUDPChannel(this SIPTransport sipTransport, int port)
    {
        sipTransport.AddSIPChannel(
            new SIPUDPChannel(new IPEndPoint(IPAddress.Any, port), true)
        );
    }

    /// <summary>
    /// Uses the project's TcpChannel subclass so that the spam-protector flag and the logger reach
    /// the channel.
    /// </summary>
    public static void AddTalkSipTcpChannel(this SIPTransport sipTransport, int port, bool enableTcpSpamProtector, ILogger logger)
    {
        sipTransport.AddSIPChannel(
            new TalkSipTcpChannel(new IPEndPoint(IPAddress.Any, port), logger, true, enableTcpSpamProtector)
        );
    }

    public static void EnableTraceLogs(this SIPTransport sipTransport, ILogger logger)
    {
        // The library's trace switch must be on before the trace events below are raised.
        sipTransport.EnableTraceLogs();

        // The arrow in each message shows direction: "->" means local to remote and "<-" means
        // remote to local. The endpoints are logged in the same order in all four handlers.
        sipTransport.SIPRequestInTraceEvent += (localEP, remoteEP, req) => { logger.LogDebug("Request received: {callId} {request} {localEP}->{remoteEP}", req.GetCallId(), req, localEP, remoteEP); };
        sipTransport.SIPRequestOutTraceEvent += (localEP, remoteEP, req) => { logger.LogDebug("Request sent: {callId} {request} {localEP}->{remoteEP}", req.GetCallId(), req, localEP, remoteEP); };
        sipTransport.SIPResponseInTraceEvent += (localEP, remoteEP, resp) => { logger.LogDebug("Response received: {callId} {response} {localEP}<-{remoteEP}", resp.GetCallId(), resp, localEP, remoteEP); };
        sipTransport.SIPResponseOutTraceEvent += (localEP, remoteEP, resp) => { logger.LogDebug("Response sent: {callId} {response} {localEP}<-{remoteEP}", resp.GetCallId(), resp, localEP, remoteEP); };
        // Retransmit handlers log only the call ID and the message; the transaction and retransmit
        // count are ignored.
        sipTransport.SIPRequestRetransmitTraceEvent += (tx, req, count) => { logger.LogDebug("Request retransmit: {callId} {request}", req.GetCallId(), req); };
        sipTransport.SIPResponseRetransmitTraceEvent += (tx, resp, count) => { logger.LogDebug("Response retransmit: {callId} {response}", resp.GetCallId(), resp); };
    }
}
