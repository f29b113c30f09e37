/*
 * Repository of User; every member comes from IExtendedRepository<User>.
 */
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Data
{
    public interface IUsersRepository : IExtendedRepository<User>
    {
    }
}
