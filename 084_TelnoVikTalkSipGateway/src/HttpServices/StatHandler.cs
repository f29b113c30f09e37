/*
 * Builds a gateway statistics snapshot from the current bridge sessions and the thread pool state.
 * It holds the session count, the minimum and used worker and IOCP thread counts, and one entry
 * per session with its id, SIP number and remote address.
 */
using TelnoVik.Talk.SipGateway.Api.Entities;
using TelnoVik.Talk.SipGateway.Api.Handlers;
using TelnoVik.Talk.SipGateway.Services;
using TelnoVik.Talk.SipGateway.Utility;

using ThreadPoolState = TelnoVik.Talk.SipGateway.Api.Entities.ThreadPoolState;

namespace TelnoVik.Talk.SipGateway.HttpServices;

internal class StatHandler : IStatHandler
{
    public StatHandler(IBridgeSessionsStorage bridgeSessionsStorage)
    {
        _bridgeSessionsStorage = bridgeSessionsStorage;
    }

    public SipGatewayStats GetServerStats()
    {
        // The session list is read once, so the count and the per-session entries come from the
        // same list.
        var sessions = _bridgeSessionsStorage.GetSessions();
        var poolState = ThreadPoolUtility.GetPoolState();
        // Thread pool figures are copied field by field into the API's ThreadPoolState type; the
        // alias above makes the name refer to that entity.
        return new SipGatewayStats
               {
                   BridgeCallsCount = sessions.Count,
                   ThreadPoolState = new ThreadPoolState
                                     {
                                         MinIocpThreads = poolState.MinIocpThreads,
                                         MinWorkerThreads = poolState.MinWorkerThreads,
                                         UsedIocpThreads = poolState.UsedIocpThreads,
                                         UsedWorkerThreads = poolState.UsedWorkerThreads
                                     },
                   SipSessions = sessions.Select(x => new SipSession
                                                      {
                                                          SessionId = x.SessionId.ToString(),
                                                          SipNumber = x.SipCall.SipNumber,
                                                          SipAbonentContact = x.SipCall.SipNumber,
                                                          RemoteAddress = x.SipCall.RemoteIpAddress.ToString()
                                                      })
                                         .ToArray()
               };
    }

    private readonly IBridgeSessionsStorage _bridgeSessionsStorage;
}
