/*
 * One error entry: a description together with its ErrorCode.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public record ErrorStatus(string Description, ErrorCode Code);
