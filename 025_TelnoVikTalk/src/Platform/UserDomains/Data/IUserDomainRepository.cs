/*
 * Extends the generic domain repository with UpdateOne. It takes a domain id and pairs of a member
 * expression with a value, all of one type T.
 */
using System.Linq.Expressions;

using Backyard.Data;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Data
{
    public interface IUserDomainRepository : IExtendedRepository<UserDomain>
    {
        Task UpdateOne<T>(string userDomainId, IEnumerable<KeyValuePair<Expression<Func<UserDomain, T>>, T>> expressionsDict);
    }
}
