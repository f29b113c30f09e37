/*
 * Reads marks: one abonent's mark names as strings, the full list of available marks, and mark
 * events from a timestamp, each wrapped in ApiResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;

public interface IMarksClient
{
    Task<ApiResult<List<string>>> GetListAsync(Guid abonentId);
    Task<ApiResult<List<MarkResponse>>> GetAvailableListAsync();
    Task<ApiResult<HistoryResponse<MarkEventResponse>>> GetEventsAsync(long timestamp);
}
