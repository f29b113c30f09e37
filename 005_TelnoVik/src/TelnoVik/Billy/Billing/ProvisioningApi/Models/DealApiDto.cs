/*
 * Operator lookup response that holds only the operator id and can be built through Create.
 */
using System;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

public class DealApiDto
{
    public Guid Operator { get; set; }

    public static DealApiDto Create(Guid @operator)
        => new()
               {
                   Operator = @operator
               };
}
