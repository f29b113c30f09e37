/*
 * An account linked to an abonent, paired with its product id.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class Account
{
    public Guid AccountId { get; set; }
    public string ProductId { get; set; } = null!;
}
