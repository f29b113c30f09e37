/*
 * Data access for UserDomain documents that adds targeted field updates to the extended
 * repository.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Data
{
    public interface IUserDomainRepository : IExtendedRepository<UserDomain>
    {
        /// <summary>
        /// Each pair gives a field expression and the value to set on that field.
        /// </summary>
        Task UpdatePropertiesAsync<T>(string userDomainId,
                                      IEnumerable<KeyValuePair<Expression<Func<UserDomain, T>>, T>> expressionsDict);

        /// <summary>
        /// The value comes from a factory rather than being passed directly; the method returns a
        /// boolean result.
        /// </summary>
        Task<bool> UpdateField<TField>(string id, Expression<Func<UserDomain, TField>> field, Func<TField> valueFactory, CancellationToken cancellationToken = default);
    }
}
