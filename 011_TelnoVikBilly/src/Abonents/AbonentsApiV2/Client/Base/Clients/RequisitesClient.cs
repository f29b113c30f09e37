/*
 * Reads abonent requisites from the v2 abonents HTTP API for five kinds: ru legal, ru individual,
 * ru person, kz legal and by legal. Each kind has a getter for one abonent and a history getter
 * that lists changes after a timestamp, with no abonent in the path, giving ten methods built on
 * one template. Each builds a GET through the shared NetworkCommandFactory with the serializer's
 * Accept value, the stored timeout and the Sequential3 strategy. It awaits the send without
 * capturing the synchronization context and returns SafeParseResponse typed to that kind's
 * response DTO.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients
{
    public class RequisitesClient : IRequisitesClient
    {
        /// <summary>
        /// Prefix of every path in this class, unlike MarksClient, where only one method uses it.
        /// </summary>
        private const string baseUrlPart = "v2/abonents";

        /// <summary>
        /// Built outside and only stored here; all ten methods create their commands from it.
        /// </summary>
        private readonly NetworkCommandFactory networkCommandFactory;
        /// <summary>
        /// Shared by every call and cast to whole milliseconds each time, so 00:00:05 is sent as
        /// 5000.
        /// </summary>
        private readonly TimeSpan requestTimeout;
        /// <summary>
        /// Supplies both the Accept value of each request and the parsing of each response.
        /// </summary>
        private readonly ISerializer serializer;

        /// <summary>
        /// Stores the arguments as given with no null checks, so a missing factory or serializer
        /// only shows up as an exception on the first request.
        /// </summary>
        public RequisitesClient(NetworkCommandFactory networkCommandFactory, ISerializer serializer, TimeSpan requestTimeout)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeout = requestTimeout;
        }

        /// <summary>
        /// For abonent 3f2504e0-4f89-11d3-9a0c-0305e82c3301 the path is
        /// v2/abonents/3f2504e0-4f89-11d3-9a0c-0305e82c3301/ru/legal/requisites. The quoted
        /// literals inside braces are interpolated as plain text, and the Guid appears in its
        /// default lowercase hyphenated form.
        /// </summary>
        public async Task<ApiResult<RuLegalResponse>> GetRuLegalAsync(Guid abonentId)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{abonentId}/{"ru"}/{"legal"}/requisites", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<RuLegalResponse>(httpMessage);
        }

        /// <summary>
        /// Differs from GetRuLegalAsync only in the individual segment and the DTO it parses into.
        /// </summary>
        public async Task<ApiResult<RuIndividualResponse>> GetRuIndividualAsync(Guid abonentId)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{abonentId}/{"ru"}/{"individual"}/requisites", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<RuIndividualResponse>(httpMessage);
        }

        /// <summary>
        /// The person segment selects the third ru kind; the response is parsed as
        /// RuPersonResponse.
        /// </summary>
        public async Task<ApiResult<RuPersonResponse>> GetRuPersonAsync(Guid abonentId)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{abonentId}/{"ru"}/{"person"}/requisites", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<RuPersonResponse>(httpMessage);
        }

        /// <summary>
        /// Only a legal segment exists for kz and by in this class; there are no individual or
        /// person paths for them.
        /// </summary>
        public async Task<ApiResult<KzLegalResponse>> GetKzLegalAsync(Guid abonentId)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{abonentId}/{"kz"}/{"legal"}/requisites", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<KzLegalResponse>(httpMessage);
        }

        public async Task<ApiResult<ByLegalResponse>> GetByLegalAsync(Guid abonentId)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{abonentId}/{"by"}/{"legal"}/requisites", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<ByLegalResponse>(httpMessage);
        }

        /// <summary>
        /// History is not tied to one abonent: the path omits the id, and the timestamp is written
        /// straight into the query string. A timestamp of 42 therefore gives
        /// v2/abonents/ru/legal/requisites/history?timestamp=42, and the payload is wrapped in
        /// HistoryResponse of the per-change DTO.
        /// </summary>
        public async Task<ApiResult<HistoryResponse<RuLegalChangeResponse>>> GetRuLegalsHistoryAsync(long timestamp)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{"ru"}/{"legal"}/requisites/history?timestamp={timestamp}", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<HistoryResponse<RuLegalChangeResponse>>(httpMessage);
        }

        /// <summary>
        /// Same history template with the individual segment; changes parse as
        /// RuIndividualChangeResponse.
        /// </summary>
        public async Task<ApiResult<HistoryResponse<RuIndividualChangeResponse>>> GetRuIndividualsHistoryAsync(long timestamp)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{"ru"}/{"individual"}/requisites/history?timestamp={timestamp}", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<HistoryResponse<RuIndividualChangeResponse>>(httpMessage);
        }

        /// <summary>
        /// Same history template with the person segment; changes parse as RuPersonChangeResponse.
        /// </summary>
        public async Task<ApiResult<HistoryResponse<RuPersonChangeResponse>>> GetRuPersonsHistoryAsync(long timestamp)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{"ru"}/{"person"}/requisites/history?timestamp={timestamp}", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<HistoryResponse<RuPersonChangeResponse>>(httpMessage);
        }

        /// <summary>
        /// The kz history differs from the ru legal one only in its country segment and change DTO.
        /// </summary>
        public async Task<ApiResult<HistoryResponse<KzLegalChangeResponse>>> GetKzLegalsHistoryAsync(long timestamp)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{"kz"}/{"legal"}/requisites/history?timestamp={timestamp}", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<HistoryResponse<KzLegalChangeResponse>>(httpMessage);
        }

        /// <summary>
        /// Last of the five history getters; adding a kind means repeating this template with new
        /// segments and DTO types.
        /// </summary>
        public async Task<ApiResult<HistoryResponse<ByLegalChangeResponse>>> GetByLegalsHistoryAsync(long timestamp)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{"by"}/{"legal"}/requisites/history?timestamp={timestamp}", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<HistoryResponse<ByLegalChangeResponse>>(httpMessage);
        }
    }
}
