/*
 * Declares the single operation: send an outgoing SIP call request and receive a wrapped response.
 */
using TelnoVik.Talk.Client.Common.Entities;

namespace TelnoVik.Talk.SipAdapter.Client;

public interface ISipAdapterClient
{
    Task<TalkApiResponse<Entities.Response.OutgoingSipCallResponse>> CreateOutgoingSipCall(Entities.Request.OutgoingSipCallRequest request);
}
