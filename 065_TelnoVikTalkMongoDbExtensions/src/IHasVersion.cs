/*
 * Contract pairing a primary key with a settable long version number.
 */
using Backyard.Data;

namespace TelnoVik.Talk.MongoDb.Extensions;

public interface IHasVersion<out TKey> : IHasPrimaryKey<TKey>
{
    long Version
    {
        get;
        set;
    }
}
