namespace TelnoVik.Talk.WebSockets;

/// <summary>Answers the requests of one action (RegisterWsHandlers).</summary>
public interface IWsRequestHandler
{
    Task<WsResponse> Handle(WsRequest request);
}
