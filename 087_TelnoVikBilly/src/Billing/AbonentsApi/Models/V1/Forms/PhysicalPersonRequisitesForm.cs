/*
 * Physical person section of a create request; the client sets either UserId or Inn, and never
 * Name.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

[PublicAPI]
public class PhysicalPersonRequisitesForm
{
    public Guid? UserId { get; set; }
    public string? Inn { get; set; }
    public string? Name { get; set; }
}
