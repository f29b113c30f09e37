/*
 * Positional record holding an abonent's id, country, type, optional requisites and merge-target
 * ids, and a deletion flag.
 */
using System;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;

public record AbonentChangesResponse(
    Guid AbonentId,
    string Country,
    string Type,
    Guid? RequisitesId,
    Guid? MergedIntoAbonentId,
    bool IsDeleted);
