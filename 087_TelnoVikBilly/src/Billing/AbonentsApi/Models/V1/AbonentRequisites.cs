/*
 * Returned requisites of an abonent: a non-null RequisiteType and a nullable section for each
 * kind, namely PhysicalPerson, KzLegalEntity, LegalEntity and IndividualBusinessman.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class AbonentRequisites
{
    public RequisiteType RequisiteType { get; set; } = null!;
    public PhysicalPersonRequisites? PhysicalPerson { get; set; }
    public KzLegalEntityRequisites? KzLegalEntity { get; set; }
    public LegalEntityRequisites? LegalEntity { get; set; }
    public IndividualRequisites? IndividualBusinessman { get; set; }
}
