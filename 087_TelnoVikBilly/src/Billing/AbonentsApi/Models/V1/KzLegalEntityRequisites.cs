/*
 * KzLegalEntity requisites as returned: organization id together with its Bin and name.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class KzLegalEntityRequisites
{
    public Guid OrganizationId { get; set; }
    public string Bin { get; set; } = null!;
    public string Name { get; set; } = null!;
}
