/*
 * Registers a service id with an endpoint, such as one built by EndPoint.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.SipAdapter.Services;

public interface IServiceRegistration
{
    Task Registration(string serviceId, string endpoint);
}
