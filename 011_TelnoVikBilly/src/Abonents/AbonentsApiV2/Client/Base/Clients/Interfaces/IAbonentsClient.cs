/*
 * Declares the v2 abonents client: reading abonents by one id, by many ids or by natural id,
 * creating them from one of several requisites forms or from a natural id, checking whether
 * creation is possible, and reading change history from a timestamp. Every result is wrapped in
 * ApiResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Requests;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;

public interface IAbonentsClient
{
    Task<ApiResult<AbonentResponse>> GetByIdAsync(Guid abonentId);
    /// <summary>
    /// Returns an async sequence instead of one task, so callers consume results with await foreach
    /// as they arrive.
    /// </summary>
    IAsyncEnumerable<ApiResult<AbonentResponse>> GetManyByIds(Guid[] abonentIds);
    /// <summary>
    /// One natural id can yield several abonents, hence a collection.
    /// </summary>
    Task<ApiResult<ICollection<AbonentResponse>>> GetByNaturalIdAsync(string naturalId);
    Task<ApiResult<AbonentResponse>> CreateKzLegalByRequisitesAsync(Guid abonentId, NewKzLegalRequisitesRequest form);
    Task<ApiResult<AbonentResponse>> CreateByLegalByRequisitesAsync(Guid abonentId, NewByLegalRequisitesRequest form);
    Task<ApiResult<AbonentResponse>> CreateRuLegalByRequisitesAsync(Guid abonentId, NewRuLegalRequisitesRequest form);
    Task<ApiResult<AbonentResponse>> CreateRuIndividualByRequisitesAsync(Guid abonentId, NewRuIndividualRequisitesRequest form);
    Task<ApiResult<AbonentResponse>> CreateRuPersonByRequisitesAsync(Guid abonentId, NewRuPersonRequisitesRequest form);
    Task<ApiResult<AbonentResponse>> CreateByNaturalIdAsync(Guid abonentId, string naturalId);
    Task<ApiResult<PotentialAbonentResponse>> CanCreateAsync(string naturalId);
    /// <summary>
    /// The timestamp is a plain long.
    /// </summary>
    Task<ApiResult<HistoryResponse<AbonentChangesResponse>>> GetHistoryAsync(long timestamp);
}
