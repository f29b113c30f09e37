// Own assembly TelnoVik.Talk.Federations, which the first commit does not hold; written from its caller (part 025).
using Backyard.Data;

namespace TelnoVik.Talk.Federations.Domain;

/// <summary>
/// A federation of a domain with a domain of another installation, reached at FederationDomainAddress.
/// </summary>
public class Federation : IHasPrimaryKey<string>
{
    public string Id { get; set; }
    public string DomainId { get; set; }
    public string FederationDomainAddress { get; set; }
    /// <summary>Set while the other side cannot be reached or refused the federation.</summary>
    public bool HasError { get; set; }
}
