/*
 * Requisites returned under AbonentRequisites.IndividualBusinessman: requisite id, Inn and name.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class IndividualRequisites
{
    public Guid RequisiteId { get; set; }
    public string Inn { get; set; } = null!;
    public string Name { get; set; } = null!;
}
