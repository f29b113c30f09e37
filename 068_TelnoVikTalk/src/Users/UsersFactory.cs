/*
 * Creates a placeholder user in a domain where only the key has meaning: every other string
 * argument is empty and the optional arguments are null.
 */
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users
{
    public class UsersFactory
    {
        public static User Create(
            UserDomain domain,
            string key)
        {
            var newUser = User.Create(
                domain,
                key,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                null,
                null,
                default(UserType?),
                null,
                null,
                null);
            // The Id is set to the key after creation, so the user's Id equals the key it was
            // created with.
            newUser.Id = key;
            return newUser;
        }
    }
}
