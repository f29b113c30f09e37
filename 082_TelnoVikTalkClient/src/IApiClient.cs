/*
 * Declares the asynchronous contract for the Talk API: SIP number checks, incoming-call setup and
 * control, user and domain lookup, call statuses and conference info. Broadcasting-host and
 * user-role calls live in nested interfaces reached through the Broadcasting and UserRoles
 * properties. Every call returns a task wrapping its result in TalkApiResponse, which is typed by
 * its payload where one is expected.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Client.Entities.Request;
using TelnoVik.Talk.Client.Entities.Response;

using TelnoVik.Talk.Api.Entities.Broadcasting;
using TelnoVik.Talk.Api.Entities.Dial;
using TelnoVik.Talk.Api.Entities.Domain;
using TelnoVik.Talk.Api.Entities.MediaExporter;
using TelnoVik.Talk.Api.Entities.UserRoles;


namespace TelnoVik.Talk.Client
{
    /// <summary>
    /// Ten of the twelve methods declared directly here also take the caller's IPAddress.
    /// GetCallsStatuses and GetConferenceInfo do not.
    /// </summary>
    public interface IApiClient
    {
        /// <summary>
        /// Broadcasting-host calls sit on this separate client, so callers reach them as
        /// Broadcasting.GetAllBroadcastingHosts() and so on.
        /// </summary>
        IBroadcastingClient Broadcasting { get; }
        Task<TalkApiResponse<EnsureSipNumberExistResponse>> EnsureSipNumberExist(EnsureSipNumberExistRequest request, IPAddress ipAddress);
        Task<TalkApiResponse<IncomingSipCallResponse>> ConnectToIncomingSipCall(IncomingSipCallRequest request, IPAddress ipAddress);
        Task<TalkApiResponse<ResolveDomainResult>> ResolveDomainByApiKey(string apiKey, IPAddress ipAddress);
        Task<TalkApiResponse<FindUserByNumberResult>> FindUserByInnerPhone(string innerPhone, IPAddress ipAddress);
        /// <summary>
        /// The SipDomain variant takes the same inputs as FindUserByInnerPhone plus a SIP domain,
        /// and returns the same result type.
        /// </summary>
        Task<TalkApiResponse<FindUserByNumberResult>> FindUserByInnerPhoneAndSipDomain(string innerPhone, string sipDomain, IPAddress ipAddress);
        Task<TalkApiResponse<CreateTelephonyIncomingCallResponse>> CreateTelephonyIncomingCall(CreateTelephonyIncomingCallRequest request, IPAddress ipAddress);
        Task<TalkApiResponse<CreateTelephonyIncomingCallResponse>> CreateTelephonyIncomingCallBySipDomain(CreateTelephonyIncomingCallRequest request, string sipDomain, IPAddress ipAddress);
        /// <summary>
        /// Reject, cancel and answer all address a call by its Talk SIP call id and return
        /// TalkApiResponse&lt;object&gt;, so no typed payload comes back.
        /// </summary>
        Task<TalkApiResponse<object>> RejectCallBySipCallId(string talkSipCallId, IPAddress ipAddress);
        Task<TalkApiResponse<object>> CancelCallBySipCallId(string talkSipCallId, IPAddress ipAddress);
        /// <summary>
        /// Takes many call ids in a single request instead of one call per id.
        /// </summary>
        Task<TalkApiResponse<CallsStatuesResult>> GetCallsStatuses(string[] talkSipCallIds);
        Task<TalkApiResponse<object>> AnswerCallBySipCallId(string talkSipCallId, IPAddress ipAddress);
        Task<TalkApiResponse<GetConferenceInfoResponse>> GetConferenceInfo(string conferenceId);
        IUserRolesClient UserRoles { get; }

        public interface IBroadcastingClient
        {
            Task<TalkApiResponse<TalkBroadcastingHostInfoResponse>> GetAllBroadcastingHosts();
            Task<TalkApiResponse<TalkBroadcastingHostInfo>> FindBroadcastingHostByHostName(string hostName);
            /// <summary>
            /// The created host comes back as a loosely typed dictionary rather than as a
            /// TalkBroadcastingHostInfo.
            /// </summary>
            Task<TalkApiResponse<Dictionary<string, object>>> CreateBroadcastingHost(TalkBroadcastingHostUpdateParams broadcastingHostUpdateParams);
            /// <summary>
            /// Updates return the non-generic TalkApiResponse rather than a typed result.
            /// </summary>
            Task<TalkApiResponse> UpdateBroadcastingHost(string hostId, TalkBroadcastingHostUpdateParams broadcastingHostUpdateParams);

            Task<TalkApiResponse> UpdateStatistics(string hostId, TalkBroadcastingHostUpdateStatisticsParams broadcastingHostUpdateStatisticsParams);

            Task<TalkApiResponse<TalkCheckedBroadcastingHostVolumes>> CheckVolumes(string hostId, TalkBroadcastingHostVolumesRequest broadcastingHostVolumesRequest);
            Task<TalkApiResponse<TalkBroadcastingVersionInfo>> GetBroadcastingVersion();
        }

        public interface IUserRolesClient
        {
            Task<TalkApiResponse<TalkProductInfo>> GetProductInfo();
        }
    }
}
