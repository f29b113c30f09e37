/*
 * Fetches abonent marks from the v2 abonents HTTP API: the marks set on one abonent, the list of
 * marks available, and mark change events after a timestamp. Every method builds a GET through the
 * shared NetworkCommandFactory. It carries the serializer's Accept value, the same per-request
 * timeout and the Sequential3 strategy, and is awaited without capturing the synchronization
 * context. The raw message is then handed to the serializer's SafeParseResponse, which returns an
 * ApiResult typed to that endpoint's payload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients
{
    public class MarksClient : IMarksClient
    {
        /// <summary>
        /// Only GetListAsync builds its path from this prefix; the other two methods spell out the
        /// same "v2/abonents" prefix inline.
        /// </summary>
        private const string baseUrlPart = "v2/abonents";

        private readonly NetworkCommandFactory networkCommandFactory;
        /// <summary>
        /// Converted to whole milliseconds at each call; the int cast drops any fraction, so 1500.7
        /// ms is sent as 1500.
        /// </summary>
        private readonly TimeSpan requestTimeout;
        private readonly ISerializer serializer;

        public MarksClient(NetworkCommandFactory networkCommandFactory, ISerializer serializer, TimeSpan requestTimeout)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeout = requestTimeout;
        }

        /// <summary>
        /// Requests v2/abonents/{abonentId}/marks, with the Guid interpolated in its default
        /// hyphenated form; the payload is parsed as a plain list of strings, unlike the
        /// MarkResponse objects of the available list.
        /// </summary>
        public async Task<ApiResult<List<string>>> GetListAsync(Guid abonentId)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet($"{baseUrlPart}/{abonentId}/marks", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<List<string>>(httpMessage);
        }

        public async Task<ApiResult<List<MarkResponse>>> GetAvailableListAsync()
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet("v2/abonents/marks", serializer.Accept)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<List<MarkResponse>>(httpMessage);
        }

        /// <summary>
        /// The timestamp goes in through AddQueryParameter, so 42 yields
        /// v2/abonents/marks/history?timestamp=42; RequisitesClient instead writes its query into
        /// the path string.
        /// </summary>
        public async Task<ApiResult<HistoryResponse<MarkEventResponse>>> GetEventsAsync(long timestamp)
        {
            var httpMessage = await networkCommandFactory
                              .CreateGet("v2/abonents/marks/history", serializer.Accept)
                              .AddQueryParameter("timestamp", timestamp)
                              .SetTimeout((int) requestTimeout.TotalMilliseconds)
                              .SetRequestStrategy(Strategy.Sequential3)
                              .Build()
                              .SendAsync()
                              .ConfigureAwait(false);

            return serializer.SafeParseResponse<HistoryResponse<MarkEventResponse>>(httpMessage);
        }
    }
}
