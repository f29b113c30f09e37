/*
 * Legal entity requisites as returned: requisite id, Inn, Kpp and name, none of them optional.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class LegalEntityRequisites
{
    public Guid RequisiteId { get; set; }
    public string Inn { get; set; } = null!;
    public string Kpp { get; set; } = null!;
    public string Name { get; set; } = null!;
}
