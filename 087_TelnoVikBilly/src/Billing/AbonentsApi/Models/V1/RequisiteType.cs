/*
 * A requisite type from the service. Each constant equals its own name, and the client matches
 * these against Name to find the Id that goes into a create request.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class RequisiteType
{
    public const string PhysicalPerson = nameof(PhysicalPerson);
    public const string KzLegalEntity = nameof(KzLegalEntity);
    public const string IndividualBusinessman = nameof(IndividualBusinessman);
    public const string LegalEntity = nameof(LegalEntity);
    public Guid Id { get; set; }
    public string Name { get; set; } = null!;
}
