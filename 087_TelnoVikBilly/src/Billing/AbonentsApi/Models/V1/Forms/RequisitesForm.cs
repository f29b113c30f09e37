/*
 * Requisites part of a create request. RequisiteTypeId must be present for both model validation
 * and Json.NET deserialization, and the client fills at most one of the four sections, the one
 * matching the type.
 */
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

[PublicAPI]
public class RequisitesForm
{
    [Required]
    [JsonRequired]
    public Guid RequisiteTypeId { get; set; }

    public PhysicalPersonRequisitesForm? PhysicalPerson { get; set; }
    public IndividualBusinessmanRequisitesForm? IndividualBusinessman { get; set; }
    public KzLegalEntityRequisitesForm? KzLegalEntity { get; set; }
    public LegalEntityRequisitesForm? LegalEntity { get; set; }
}
