/*
 * Typed HTTP client for the v2 abonents API. Every method builds a request through
 * NetworkCommandFactory under baseUrlPart, applies the same timeout and Vostok Sequential3
 * strategy, sends it, and passes the raw result to ISerializer.SafeParseResponse to produce an
 * ApiResult. Lookups and history use GET. Creation and the can-create check use PUT, and only the
 * requisites-based creators send a serialized body. The three constructor dependencies are the
 * only state and are never reassigned. The methods are independent of one another, except
 * GetManyByIds, which loops over GetByIdAsync.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Requests;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.Clusterclient.Core.Strategies;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients
{
    public class AbonentsClient : IAbonentsClient
    {
        /// <summary>
        /// requestTimeout is not checked here; each request converts it to whole milliseconds, so
        /// 2.5 s becomes 2500 and fractions of a millisecond are dropped by the int cast.
        /// </summary>
        public AbonentsClient(NetworkCommandFactory networkCommandFactory, ISerializer serializer, TimeSpan requestTimeout)
        {
            this.networkCommandFactory = networkCommandFactory;
            this.serializer = serializer;
            this.requestTimeout = requestTimeout;
        }

        public async Task<ApiResult<AbonentResponse>> GetByIdAsync(Guid abonentId)
        {
            // The path is v2/abonents/{id}. Sequential3 makes the Vostok cluster client try
            // replicas one after another rather than in parallel, within the one request timeout.
            var result = await networkCommandFactory
                         .CreateGet($"{baseUrlPart}/{abonentId}", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<AbonentResponse>(result);
        }

        /// <summary>
        /// Requests run one at a time, and the next id is fetched only when the consumer asks for
        /// the next item. Results therefore arrive in array order, an empty array yields nothing, a
        /// repeated id is requested again, and a null array throws once enumeration starts.
        /// </summary>
        public async IAsyncEnumerable<ApiResult<AbonentResponse>> GetManyByIds(Guid[] abonentIds)
        {
            foreach (Guid abonentId in abonentIds)
                yield return await GetByIdAsync(abonentId).ConfigureAwait(false);
        }

        public async Task<ApiResult<ICollection<AbonentResponse>>> GetByNaturalIdAsync(string naturalId)
        {
            // A value that parses as a Guid is rejected locally with 400 and never sent. The path
            // v2/abonents/{value} is the same shape GetByIdAsync uses for Guid ids, so only
            // non-Guid strings reach the server here.
            if (Guid.TryParse(naturalId, out var uuid))
                return ApiResult<ICollection<AbonentResponse>>.Fail(HttpStatusCode.BadRequest, $"Некорректный натуральный идентификатор {uuid}");

            var result = await networkCommandFactory
                         .CreateGet($"{baseUrlPart}/{naturalId}", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            // Unlike the by-id lookup, the body is parsed as a collection of abonents, which may
            // hold several entries or none.
            return serializer.SafeParseResponse<ICollection<AbonentResponse>>(result);
        }

        /// <summary>
        /// The caller supplies the new abonent's id, and the path carries country and abonent type
        /// (kz/legal here). The form is serialized into the PUT body with the serializer's content
        /// type. The other requisites creators below differ only in path segment and form type.
        /// </summary>
        public async Task<ApiResult<AbonentResponse>> CreateKzLegalByRequisitesAsync(Guid abonentId, NewKzLegalRequisitesRequest form)
        {
            var result = await networkCommandFactory
                         .CreatePut($"{baseUrlPart}/{abonentId}/kz/legal", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetBody(serializer.Serialize(form), serializer.ContentType)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<AbonentResponse>(result);
        }

        public async Task<ApiResult<AbonentResponse>> CreateByLegalByRequisitesAsync(Guid abonentId, NewByLegalRequisitesRequest form)
        {
            var result = await networkCommandFactory
                         .CreatePut($"{baseUrlPart}/{abonentId}/by/legal", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetBody(serializer.Serialize(form), serializer.ContentType)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<AbonentResponse>(result);
        }

        public async Task<ApiResult<AbonentResponse>> CreateRuLegalByRequisitesAsync(Guid abonentId, NewRuLegalRequisitesRequest form)
        {
            var result = await networkCommandFactory
                         .CreatePut($"{baseUrlPart}/{abonentId}/ru/legal", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetBody(serializer.Serialize(form), serializer.ContentType)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<AbonentResponse>(result);
        }

        public async Task<ApiResult<AbonentResponse>> CreateRuIndividualByRequisitesAsync(Guid abonentId, NewRuIndividualRequisitesRequest form)
        {
            var result = await networkCommandFactory
                         .CreatePut($"{baseUrlPart}/{abonentId}/ru/individual", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetBody(serializer.Serialize(form), serializer.ContentType)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<AbonentResponse>(result);
        }

        public async Task<ApiResult<AbonentResponse>> CreateRuPersonByRequisitesAsync(Guid abonentId, NewRuPersonRequisitesRequest form)
        {
            var result = await networkCommandFactory
                         .CreatePut($"{baseUrlPart}/{abonentId}/ru/person", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetBody(serializer.Serialize(form), serializer.ContentType)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<AbonentResponse>(result);
        }

        /// <summary>
        /// Creates an abonent from a natural id alone. The id is placed in the path after ru/legal,
        /// and no body is sent.
        /// </summary>
        public async Task<ApiResult<AbonentResponse>> CreateByNaturalIdAsync(Guid abonentId, string naturalId)
        {
            var result = await networkCommandFactory
                         .CreatePut($"{baseUrlPart}/{abonentId}/ru/legal/{naturalId}", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<AbonentResponse>(result);
        }

        /// <summary>
        /// Takes no abonent id and parses a PotentialAbonentResponse rather than an abonent, so the
        /// answer concerns a prospective abonent under ru/legal/{naturalId}/can-create.
        /// </summary>
        public async Task<ApiResult<PotentialAbonentResponse>> CanCreateAsync(string naturalId)
        {
            var result = await networkCommandFactory
                         .CreatePut($"{baseUrlPart}/ru/legal/{naturalId}/can-create", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<PotentialAbonentResponse>(result);
        }

        /// <summary>
        /// The timestamp is passed through unchanged as the timestamp query parameter, and the
        /// result wraps AbonentChangesResponse entries in a HistoryResponse.
        /// </summary>
        public async Task<ApiResult<HistoryResponse<AbonentChangesResponse>>> GetHistoryAsync(long timestamp)
        {
            var result = await networkCommandFactory
                         .CreateGet($"{baseUrlPart}/history?timestamp={timestamp}", serializer.Accept)
                         .SetTimeout((int)requestTimeout.TotalMilliseconds)
                         .SetRequestStrategy(Strategy.Sequential3)
                         .Build()
                         .SendAsync()
                         .ConfigureAwait(false);
            return serializer.SafeParseResponse<HistoryResponse<AbonentChangesResponse>>(result);
        }

        /// <summary>
        /// Relative prefix shared by every route; the network command factory supplies the rest of
        /// the address.
        /// </summary>
        private const string baseUrlPart = "v2/abonents";
        private readonly NetworkCommandFactory networkCommandFactory;
        private readonly TimeSpan requestTimeout;
        private readonly ISerializer serializer;
    }
}
