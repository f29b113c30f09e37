// Own assembly TelnoVik.Talk.Focus, which the first commit does not hold; written from its caller (part 054).
using TelnoVik.Talk.Focus.Models;

namespace TelnoVik.Talk.Focus.Client;

public interface IFocusClient
{
    /// <summary>The registry record of the organisation or sole trader with this INN, or null when the registry has none.</summary>
    Task<Requisites> GetRequisitesByInn(string inn);
}
