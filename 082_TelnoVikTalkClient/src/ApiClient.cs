/*
 * Wraps the Talk HTTP API behind typed methods, each of which picks an HTTP verb and a route and
 * hands the call to the injected ITalkApiSender, which returns a TalkApiResponse. Every top-level
 * method reads ClientConfiguration, which builds a fresh sender configuration from the stored URL
 * and key with API-key authentication, so the current settings back each request. Broadcasting and
 * UserRoles calls go through nested clients that receive one such configuration at construction
 * and keep it. Only the two broadcasting lookups post-process a result, turning a 404 into a plain
 * unsuccessful response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

using TelnoVik.Talk.Api.Entities.Broadcasting;
using TelnoVik.Talk.Api.Entities.Domain;
using TelnoVik.Talk.Api.Entities.Dial;
using TelnoVik.Talk.Api.Entities.MediaExporter;
using TelnoVik.Talk.Api.Entities.UserRoles;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Client.Entities.Request;
using TelnoVik.Talk.Client.Entities.Response;

namespace TelnoVik.Talk.Client
{
    internal class ApiClient : IApiClient
    {
        /// <summary>
        /// ClientConfiguration is read here, so a TalkUrl that Uri cannot parse as an absolute
        /// address makes construction throw, rather than failing on a later call.
        /// </summary>
        public ApiClient(ITalkApiSender sender, TalkClientConfiguration configuration)
        {
            _sender = sender;
            _configuration = configuration;
            // Each nested client gets a configuration built from the URL and key as they are now,
            // and later changes to the stored settings object do not reach it, whereas top-level
            // methods rebuild theirs on every call.
            Broadcasting = new BroadcastingTalkApiClient(sender, ClientConfiguration);
            UserRoles = new UserRolesApiClient(sender, ClientConfiguration);
        }

        /// <summary>
        /// The request body is posted as is, and the caller's IP, when known, is passed as
        /// realIpAddress; it is nullable, so callers without one pass null.
        /// </summary>
        public Task<TalkApiResponse<EnsureSipNumberExistResponse>> EnsureSipNumberExist(EnsureSipNumberExistRequest request, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<EnsureSipNumberExistRequest, EnsureSipNumberExistResponse>(
                ClientConfiguration,
                HttpMethod.Post,
                "/api/dial/incoming/validate",
                request,
                realIpAddress: ipAddress);
        }

        public Task<TalkApiResponse<IncomingSipCallResponse>> ConnectToIncomingSipCall(IncomingSipCallRequest request, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<IncomingSipCallRequest, IncomingSipCallResponse>(
                ClientConfiguration,
                HttpMethod.Post,
                "/api/dial/incoming/connect",
                request,
                realIpAddress: ipAddress);
        }

        /// <summary>
        /// Answer, cancel and reject share one pattern: a POST with no body to a route holding the
        /// call id, typed as object because no payload is read; the id is inserted into the path as
        /// given.
        /// </summary>
        public Task<TalkApiResponse<object>> AnswerCallBySipCallId(string talkSipCallId, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<object, object>(
                ClientConfiguration,
                HttpMethod.Post,
                $"/api/dial/telephony/call/{talkSipCallId}/answer",
                realIpAddress: ipAddress);
        }

        /// <summary>
        /// A bodyless GET with the conference id in the path, and one of the few calls that passes
        /// no caller IP.
        /// </summary>
        public Task<TalkApiResponse<GetConferenceInfoResponse>> GetConferenceInfo(string conferenceId)
        {
            return _sender.SendWithoutExceptions<object, GetConferenceInfoResponse>(
                ClientConfiguration,
                HttpMethod.Get,
                $"/api/mediaexporter/conference/{conferenceId}");
        }

        /// <summary>
        /// The key is sent in the POST body, wrapped in ResolveDomainByApiKeyRequest, rather than
        /// in the route.
        /// </summary>
        public Task<TalkApiResponse<ResolveDomainResult>> ResolveDomainByApiKey(string apiKey, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<ResolveDomainByApiKeyRequest, ResolveDomainResult>(
                ClientConfiguration,
                HttpMethod.Post,
                "/api/domain/applications/resolveDomain",
                new ResolveDomainByApiKeyRequest {ApiKey = apiKey},
                realIpAddress: ipAddress);
        }

        /// <summary>
        /// Uses the sender's Get shortcut, with the inner phone placed directly in the path.
        /// </summary>
        public Task<TalkApiResponse<FindUserByNumberResult>> FindUserByInnerPhone(string innerPhone, IPAddress? ipAddress)
        {
            return _sender.Get<FindUserByNumberResult>(ClientConfiguration, $"/api/dial/phone/{innerPhone}", realIpAddress: ipAddress);
        }

        /// <summary>
        /// Narrows the lookup by adding the SIP domain as a further path segment after the phone.
        /// </summary>
        public Task<TalkApiResponse<FindUserByNumberResult>> FindUserByInnerPhoneAndSipDomain(string innerPhone, string sipDomain, IPAddress? ipAddress)
        {
            return _sender.Get<FindUserByNumberResult>(ClientConfiguration, $"/api/dial/phone/{innerPhone}/sipDomain/{sipDomain}", realIpAddress: ipAddress);
        }

        public Task<TalkApiResponse<CreateTelephonyIncomingCallResponse>> CreateTelephonyIncomingCall(CreateTelephonyIncomingCallRequest request, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<CreateTelephonyIncomingCallRequest, CreateTelephonyIncomingCallResponse>(
                ClientConfiguration,
                HttpMethod.Post,
                "/api/dial/telephony/incoming",
                request,
                realIpAddress: ipAddress);
        }

        /// <summary>
        /// Sends the same body as CreateTelephonyIncomingCall, but to a route scoped by the SIP
        /// domain.
        /// </summary>
        public Task<TalkApiResponse<CreateTelephonyIncomingCallResponse>> CreateTelephonyIncomingCallBySipDomain(CreateTelephonyIncomingCallRequest request, string sipDomain, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<CreateTelephonyIncomingCallRequest, CreateTelephonyIncomingCallResponse>(
                ClientConfiguration,
                HttpMethod.Post,
                $"/api/dial/telephony/sipdomain/{sipDomain}/incoming",
                request,
                realIpAddress: ipAddress);
        }

        public Task<TalkApiResponse<object>> CancelCallBySipCallId(string talkSipCallId, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<object, object>(
                ClientConfiguration,
                HttpMethod.Post,
                $"/api/dial/telephony/call/{talkSipCallId}/cancel",
                realIpAddress: ipAddress);
        }

        public Task<TalkApiResponse<object>> RejectCallBySipCallId(string talkSipCallId, IPAddress? ipAddress)
        {
            return _sender.SendWithoutExceptions<object, object>(
                ClientConfiguration,
                HttpMethod.Post,
                $"/api/dial/telephony/call/{talkSipCallId}/reject",
                realIpAddress: ipAddress);
        }

        public Task<TalkApiResponse<CallsStatuesResult>> GetCallsStatuses(string[] talkSipCallIds)
        {
            var queryParameters = new List<(string key, string value)>();
            // Each id becomes its own pair under the repeated key talkSipCallId, so ids {"a","b"}
            // give ("talkSipCallId","a") and ("talkSipCallId","b"); an empty array sends no pairs,
            // and a null array makes Select throw ArgumentNullException.
            queryParameters.AddRange(talkSipCallIds.Select(id => ( "talkSipCallId", id )));

            // The six nulls fill the optional arguments that come before the query parameters.
            return _sender.Get<CallsStatuesResult>(ClientConfiguration, "/api/dial/telephony/calls/statuses", null, null, null, null, null, null, queryParameters.ToArray());
        }

        public IApiClient.IBroadcastingClient Broadcasting { get; }
        public IApiClient.IUserRolesClient UserRoles { get; }

        /// <summary>
        /// Calls the broadcaster routes with the configuration it was given; its paths have no
        /// leading slash, unlike the top-level routes.
        /// </summary>
        internal class BroadcastingTalkApiClient : IApiClient.IBroadcastingClient
        {
            public BroadcastingTalkApiClient(
                ITalkApiSender sender,
                TalkApiClientConfiguration configuration)
            {
                _sender = sender;
                _configuration = configuration;
            }

            public async Task<TalkApiResponse<TalkBroadcastingHostInfoResponse>> GetAllBroadcastingHosts()
            {
                var response = await _sender.Get<TalkBroadcastingHostInfoResponse>(_configuration, BasePath);
                // A 404 is replaced by a new response with only IsSuccessful set to false, so the
                // status code from the sender is not carried over on that path; every other
                // response is returned unchanged.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return new TalkApiResponse<TalkBroadcastingHostInfoResponse>
                    {
                        IsSuccessful = false,
                    };
                }
                return response;
            }

            public async Task<TalkApiResponse<TalkBroadcastingHostInfo>> FindBroadcastingHostByHostName(string hostName)
            {
                // The doubled braces leave a literal {hostName} in the path, and its value goes
                // separately in the dictionary under the same key.
                var response = await _sender.Get<TalkBroadcastingHostInfo>(_configuration, $"api/broadcasters/{{hostName}}", new Dictionary<string, string>
                {
                    ["hostName"] = hostName
                });
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return new TalkApiResponse<TalkBroadcastingHostInfo>
                    {
                        IsSuccessful = false,
                    };
                }
                return response;
            }

            public async Task<TalkApiResponse<Dictionary<string, object?>>> CreateBroadcastingHost(TalkBroadcastingHostUpdateParams broadcastingHostUpdateParams)
            {
                return await _sender.SendWithoutExceptions<TalkBroadcastingHostUpdateParams, Dictionary<string, object?>>(_configuration, HttpMethod.Post, BasePath, broadcastingHostUpdateParams);
            }

            public async Task<TalkApiResponse> UpdateBroadcastingHost(string hostId, TalkBroadcastingHostUpdateParams broadcastingHostUpdateParams)
            {
                // Returns the untyped TalkApiResponse from Put, with the host id supplied through
                // the {id} placeholder.
                return await _sender.Put(_configuration, $"api/broadcasters/{{id}}", broadcastingHostUpdateParams, new Dictionary<string, string> {["id"] = hostId});
            }

            public async Task<TalkApiResponse> UpdateStatistics(string hostId, TalkBroadcastingHostUpdateStatisticsParams broadcastingHostUpdateStatisticsParams)
            {
                return await _sender.Put(_configuration, $"api/broadcasters/{{id}}/statistics", broadcastingHostUpdateStatisticsParams, new Dictionary<string, string> {["id"] = hostId});
            }

            public async Task<TalkApiResponse<TalkCheckedBroadcastingHostVolumes>> CheckVolumes(string hostId, TalkBroadcastingHostVolumesRequest broadcastingHostVolumesRequest)
            {
                return await _sender.Post<TalkBroadcastingHostVolumesRequest, TalkCheckedBroadcastingHostVolumes>(
                    _configuration,
                    $"api/broadcasters/{{id}}/checkVolumes",
                    broadcastingHostVolumesRequest,
                    new Dictionary<string, string> {["id"] = hostId});
            }

            public async Task<TalkApiResponse<TalkBroadcastingVersionInfo>> GetBroadcastingVersion()
            {
                return await _sender.Get<TalkBroadcastingVersionInfo>(_configuration, "api/broadcasters/version");
            }

            private readonly ITalkApiSender _sender;
            private readonly TalkApiClientConfiguration _configuration;

            /// <summary>
            /// Used by the list and create calls; the other broadcaster routes spell the prefix
            /// out.
            /// </summary>
            private const string BasePath = "api/broadcasters";
        }

        /// <summary>
        /// Holds its own sender and configuration, like the broadcasting client, and exposes only
        /// the product-info route.
        /// </summary>
        internal class UserRolesApiClient : IApiClient.IUserRolesClient
        {
            public UserRolesApiClient(
                ITalkApiSender sender,
                TalkApiClientConfiguration configuration)
            {
                _sender = sender;
                _configuration = configuration;
            }

            public async Task<TalkApiResponse<TalkProductInfo>> GetProductInfo()
            {
                return await _sender.Get<TalkProductInfo>(_configuration, "api/product-info");
            }

            private readonly ITalkApiSender _sender;
            private readonly TalkApiClientConfiguration _configuration;

            private const string BasePath = "api";
        }

        /// <summary>
        /// Rebuilt on every read from a new Uri made from TalkUrl, with the internal key as an
        /// API-key token and null as the last argument.
        /// </summary>
        private TalkApiClientConfiguration ClientConfiguration => new(new Uri(_configuration.TalkUrl), _configuration.TalkInternalApiKey, AuthTokenType.ApiKey, null);

        private readonly ITalkApiSender _sender;
        /// <summary>
        /// Kept so that ClientConfiguration can rebuild the sender configuration for each call.
        /// </summary>
        private readonly TalkClientConfiguration _configuration;
    }
}
