/*
 * Error body holding the list of error statuses from the service.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public record ErrorResponse(ErrorStatus[] Errors);
