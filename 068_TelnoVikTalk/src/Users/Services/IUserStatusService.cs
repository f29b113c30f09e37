/*
 * Contract for setting the presence status of a user identified by domain, key and id.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Services
{
    public interface IUserStatusService
    {
        Task SetUserStatus(IRegisteredUserRefInfo userRef, UserStatus userStatus);
    }
}
