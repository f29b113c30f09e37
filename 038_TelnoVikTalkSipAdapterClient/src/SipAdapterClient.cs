/*
 * Sends outgoing SIP call requests to one adapter: the constructor fixes base URL, key, token type
 * and timeout into a sender configuration, and each call posts through the shared sender.
 */
using System.Net.Http;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Client.Common.Entities;

namespace TelnoVik.Talk.SipAdapter.Client;

public class SipAdapterClient(
    ITalkApiSender sender,
    Configuration.SipAdapterClientConfiguration sipAdapterClientConfiguration,
    string url,
    string apiKey,
    AuthTokenType authTokenType) : ISipAdapterClient
{
    /// <summary>
    /// A null Timeout falls back to 30 seconds; new Uri throws here if the URL is null or
    /// malformed, so a bad URL fails at construction.
    /// </summary>
    private readonly ITalkApiClientConfiguration _config = new TalkApiClientConfiguration(new Uri(url), apiKey, authTokenType, sipAdapterClientConfiguration.Timeout ?? defaultTimeout);
    private static readonly TimeSpan defaultTimeout = TimeSpan.FromSeconds(30);
    
    public async Task<TalkApiResponse<Entities.Response.OutgoingSipCallResponse>> CreateOutgoingSipCall(Entities.Request.OutgoingSipCallRequest request)
        => await sender.SendWithoutExceptions<Entities.Request.OutgoingSipCallRequest, Entities.Response.OutgoingSipCallResponse>(_config, HttpMethod.Post, "api/calls/outgoing", request);
}
