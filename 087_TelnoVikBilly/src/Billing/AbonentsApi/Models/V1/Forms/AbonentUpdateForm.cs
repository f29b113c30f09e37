/*
 * Body of the create request, whose Requisites must be present to pass model validation.
 */
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

[PublicAPI]
public class AbonentUpdateForm
{
    [Required]
    public RequisitesForm Requisites { get; set; } = null!;
}
