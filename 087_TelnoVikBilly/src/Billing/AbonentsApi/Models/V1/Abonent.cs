/*
 * An abonent as returned by the service: its id, optional requisites and linked product accounts.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class Abonent
{
    public Guid Id { get; set; }
    public AbonentRequisites? Requisites { get; set; }
    public Account[] Accounts { get; set; } = null!;
}
