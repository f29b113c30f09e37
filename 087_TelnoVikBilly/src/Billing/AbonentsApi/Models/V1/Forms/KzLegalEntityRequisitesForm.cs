/*
 * KzLegalEntity section of a create request, identified only by organization id.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

[PublicAPI]
public class KzLegalEntityRequisitesForm
{
    public Guid OrganizationId { get; set; }
}
