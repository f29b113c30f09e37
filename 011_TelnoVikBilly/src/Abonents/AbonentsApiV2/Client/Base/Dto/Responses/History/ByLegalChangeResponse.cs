/*
 * Positional record pairing an abonent id with a Unp and a legal name that may be null.
 */
using System;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;

public record ByLegalChangeResponse(
   Guid AbonentId,
   string Unp,
   [CanBeNull] string LegalName);
