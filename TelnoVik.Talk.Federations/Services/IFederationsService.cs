// Own assembly TelnoVik.Talk.Federations, which the first commit does not hold; written from its caller (part 025).
using TelnoVik.Talk.Federations.Domain;

namespace TelnoVik.Talk.Federations;

public interface IFederationsService
{
    /// <summary>Federations of the domain; those marked with an error only when includeHasError is set.</summary>
    Task<IReadOnlyList<Federation>> Get(string domainId, bool includeHasError);
}
