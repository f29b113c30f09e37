/*
 * Full description of a good as returned by the provisioning goods endpoints. It links the good to
 * an optional bill, order and recipient, and holds its conditions, its master and slave goods and
 * its package metadata.
 */
using System;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

public class GoodApiDto
{
    public Guid Id { get; set; }
    public Guid? BillId { get; set; }

    public Guid? OrderId { get; set; }

    public Guid? RecipientId { get; set; }
    public GoodType Type { get; set; }
    public string ProductId { get; set; }
    public GoodState State { get; set; }
    public ConditionDto[] Conditions { get; set; }
    public bool IsForceDeliveryActive { get; set; }
    public GoodApiLightDto? MasterGood { get; set; }

    public GoodApiLightDto[] SlaveGoods { get; set; }
    public GoodMetaApiDto GoodMeta { get; set; }
    public bool IsDelivered { get; set; }
}
