/*
 * Abonent search criteria, all optional; the client's find-or-create sets either UserId or
 * OrganizationId.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1.Forms;

[PublicAPI]
public class SearchForm
{
    public Guid? UserId { get; set; }
    public Guid? OrganizationId { get; set; }
    public string? Inn { get; set; }
    public string? Kpp { get; set; }
    public Guid? RequisiteId { get; set; }
    public Guid? AccountId { get; set; }
}
