/*
 * Minimal reference to a related good, holding only its id and type, used for the master and slave
 * links of GoodApiDto.
 */
using System;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

public class GoodApiLightDto
{
    [NotNull]
    public static GoodApiLightDto Create(Guid id, GoodType type)
        => new()
               {
                   Id = id,
                   Type = type
               };

    public Guid Id { get; set; }
    public GoodType Type { get; set; }
}
