using Microsoft.Extensions.Logging;

using SIPSorceryMedia.Abstractions;

using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.SipGateway.Fork;

namespace TelnoVik.Talk.SipGateway.Services;

internal interface IWebRtcPeer : IChannel, IDisposable
{
    /// <summary>
    /// Settable so signalling can be attached before CreatePeerMediaConnection, which expects it
    /// already set.
    /// </summary>
    WebSocketWebRtcSignalling SignallingConnection { get; set; }

    /// <summary>
    /// Nullable: a peer may have no session id.
    /// </summary>
    Guid? GetSessionId();

    void SetCodecs(SipCodecsInformation sipCodecsInformation);

    /// <summary>
    /// должен меняться на контекстный
    /// </summary>
    public ILogger ContextLogger { set; get; }
    
    /// <summary>
    /// Создание соединения WebRTC с уже указанным сигналингом
    /// </summary>
    public Task CreatePeerMediaConnection();
}
