/*
 * Package metadata of a good: the package id, plus a tariff id, tariff name and AbonentId, each of
 * which may be null.
 */
using System;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

public class GoodMetaApiDto
{
    /// <summary>
    /// Create copies its arguments as they are, so null tariff values stay null on the properties.
    /// </summary>
    [NotNull]
    public static GoodMetaApiDto Create(Guid packageId, [CanBeNull] string? tariffId, [CanBeNull] string? tariffName, [CanBeNull] Guid? abonentId)
        => new()
               {
                   PackageId = packageId,
                   TariffId = tariffId,
                   TariffName = tariffName,
                   AbonentId = abonentId
               };

    public Guid PackageId { get; set; }
    public string TariffId { get; set; }
    public string TariffName { get; set; }
    public Guid? AbonentId { get; set; }
}
