/*
 * Produces a new domain URL asynchronously, taking no input.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.UserDomains.Services
{
    public interface IDomainUrlGenerator
    {
        Task<string> Generate();
    }
}
