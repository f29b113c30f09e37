/*
 * Names of three user caches: lookup by id, by email and by key.
 */
namespace TelnoVik.Talk.Platform.Users.Extensions;

internal static class UsersCacheNames
{
    internal const string UsersById = "UsersServiceById";
    internal const string UsersByEmail = "UsersServiceByEmail";
    internal const string UsersByKey = "UsersServiceByKey";
}
