/*
 * Physical person requisites as returned. Every field is optional except Fio, which defaults to an
 * empty string rather than null.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

[PublicAPI]
public class PhysicalPersonRequisites
{
    public Guid? UserId { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public string Fio { get; set; } = string.Empty;
    public string? Inn { get; set; }
    public Guid? RequisiteId { get; set; }
}
