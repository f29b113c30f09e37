/*
 * Maps each interface method onto a fixed relative route and sends it through ITalkApiSender.
 * Every request uses a single TalkApiClientConfiguration that the constructor builds from the base
 * URL, key, auth type and timeout. Calls that change state are sent as POST through
 * SendWithoutExceptions. The user lookup and the status read are sent as GET with query
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Configuration;
using TelnoVik.Talk.Telephony.RegistrationService.Domain;
using TelnoVik.Talk.Telephony.RegistrationService.Host.Domain;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

public class RegistrationServiceApiClient : IRegistrationServiceApiClient
{
    /// <summary>
    /// Reads Url and Timeout from the configuration once, so a later change to that object does not
    /// reach an existing client. A null Timeout is passed through as it is.
    /// </summary>
    public RegistrationServiceApiClient(ITalkApiSender sender, RegistrationServiceApiClientConfiguration configuration, string apiKey, AuthTokenType authTokenType)
    {
        _sender = sender;
        _config = new TalkApiClientConfiguration(
            configuration.Url,
            apiKey,
            authTokenType: authTokenType,
            timeout: configuration.Timeout
        );
    }

    public async Task<TalkApiResponse<CreateIncomingSipCallResponse>> CreateIncomingSipCall(CreateIncomingSipCallRequest request)
    {
        return await _sender.SendWithoutExceptions<CreateIncomingSipCallRequest, CreateIncomingSipCallResponse>(
            _config,
            HttpMethod.Post,
            "api/telephony/calls/sip/incoming",
            request);
    }

    public async Task<TalkApiResponse<FindUserResponse>> FindUserByInnerPhone(string innerPhone)
    {
        return await _sender.Get<FindUserResponse>(_config,
            "api/telephony/abonent",
            queryParameters: new[] { ("innerPhone", innerPhone) }
        );
    }

    public async Task<TalkApiResponse> RegisterSipAdapter(RegisterSipAdapterRequest request)
    {
        // The response type is object because the caller gets only the non-generic TalkApiResponse
        // and no typed body.
        return await _sender.SendWithoutExceptions<RegisterSipAdapterRequest, object>(_config, HttpMethod.Post, "api/telephony/servers/registration", request);
    }

    public async Task<TalkApiResponse> CreateOutgoingCall(CreateOutgoingCallRequest request)
    {
        return await _sender.SendWithoutExceptions<CreateOutgoingCallRequest, object>(
            _config,
            HttpMethod.Post,
            "api/telephony/calls/sip/outgoing",
            request);
    }

    public async Task<TalkApiResponse<CallsStatuesResult>> GetStatuses(string[] talkSipCallIds)
    {
        // Repeats the same key once per id. For example, ids ["a","b"] give talkSipCallId=a and
        // talkSipCallId=b. An empty array sends no parameters, and a null array throws from
        // Select.
        var queryParams = new List<(string, string)>();
        queryParams.AddRange(talkSipCallIds.Select(id => ("talkSipCallId", id)));
        return await _sender.Get<CallsStatuesResult>(_config,
            "api/telephony/calls/sip/statuses",
            queryParameters: queryParams.ToArray()
        );
    }

    public async Task<TalkApiResponse> CancelSipCall(string talkSipCallId)
    {
        // No body is passed, and the call id is placed straight into the path. For example, id
        // "x1" posts to api/telephony/calls/sip/x1/cancel.
        return await _sender.SendWithoutExceptions<CreateOutgoingCallRequest, object>(_config, HttpMethod.Post, $"api/telephony/calls/sip/{talkSipCallId}/cancel");
    }

    public async Task<TalkApiResponse> RejectSipCall(string talkSipCallId)
    {
        return await _sender.SendWithoutExceptions<CreateOutgoingCallRequest, object>(_config, HttpMethod.Post, $"api/telephony/calls/sip/{talkSipCallId}/reject");
    }

    public async Task<TalkApiResponse> AnswerSipCall(string talkSipCallId)
    {
        // Like cancel and reject, this sends a bodiless POST to a route built from the call id.
        return await _sender.SendWithoutExceptions<object, object>(_config, HttpMethod.Post, $"api/telephony/calls/sip/{talkSipCallId}/answer");
    }

    private readonly ITalkApiSender _sender;
    private readonly TalkApiClientConfiguration _config;
}
