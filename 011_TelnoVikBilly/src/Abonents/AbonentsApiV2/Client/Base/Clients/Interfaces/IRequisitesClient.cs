/*
 * Declares a client for reading abonent requisites by country and legal form: RuLegal,
 * RuIndividual, RuPerson, KzLegal and ByLegal. Single-record calls take an abonent Guid. History
 * calls take a long timestamp and return a HistoryResponse of change records. Every result comes
 * wrapped in an ApiResult.
 */
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;

public interface IRequisitesClient
{
    Task<ApiResult<RuLegalResponse>> GetRuLegalAsync(Guid abonentId);
    Task<ApiResult<RuIndividualResponse>> GetRuIndividualAsync(Guid abonentId);
    Task<ApiResult<RuPersonResponse>> GetRuPersonAsync(Guid abonentId);
    Task<ApiResult<KzLegalResponse>> GetKzLegalAsync(Guid abonentId);
    Task<ApiResult<ByLegalResponse>> GetByLegalAsync(Guid abonentId);

    /// <summary>
    /// History calls take only a timestamp and no abonent id, so they are not scoped to one
    /// abonent.
    /// </summary>
    Task<ApiResult<HistoryResponse<RuLegalChangeResponse>>> GetRuLegalsHistoryAsync(long timestamp);
    Task<ApiResult<HistoryResponse<RuIndividualChangeResponse>>> GetRuIndividualsHistoryAsync(long timestamp);
    Task<ApiResult<HistoryResponse<RuPersonChangeResponse>>> GetRuPersonsHistoryAsync(long timestamp);
    Task<ApiResult<HistoryResponse<KzLegalChangeResponse>>> GetKzLegalsHistoryAsync(long timestamp);
    Task<ApiResult<HistoryResponse<ByLegalChangeResponse>>> GetByLegalsHistoryAsync(long timestamp);
}
