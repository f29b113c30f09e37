/*
 * Declares domain-scoped kiosk sign-in by kiosk key, kiosk token or gadget token, each yielding
 * the kiosk's user or null.
 */
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Auth
{
    public interface IAuthenticationService
    {
        Task<User?> AuthenticateKioskByKey(UserDomain domain, string kioskKey);
        Task<User?> AuthenticateKioskByToken(UserDomain domain, string kioskToken);
        Task<User?> AuthenticateKioskGadgetByToken(UserDomain domain, string kioskGadgetToken);
    }
}
