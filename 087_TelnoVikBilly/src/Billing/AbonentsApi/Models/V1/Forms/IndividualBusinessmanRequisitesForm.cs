/*
 * Individual businessman section of a create request; the client fills only Inn.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

[PublicAPI]
public class IndividualBusinessmanRequisitesForm
{
    public string Inn { get; set; } = null!;
    public string Name { get; set; } = null!;
}
