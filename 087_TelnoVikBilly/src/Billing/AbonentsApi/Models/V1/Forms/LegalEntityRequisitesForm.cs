/*
 * Legal entity section of a create request; the client copies Inn and Kpp and leaves Name unset.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

[PublicAPI]
public class LegalEntityRequisitesForm
{
    public string Inn { get; set; } = null!;
    public string? Kpp { get; set; }
    public string Name { get; set; } = null!;
}
