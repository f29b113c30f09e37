/*
 * Projects a user into a resource user reference, lower-casing surname, first name and email
 * invariantly, while null values stay null.
 */
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources.Extensions
{
    public static class ResourceUserRefExtensions
    {
        public static ResourceUserRef ToResourceUserRef(this User user)
            => new ResourceUserRef(user.Id, user.Surname?.ToLowerInvariant(), user.Firstname?.ToLowerInvariant(), user.Email?.ToLowerInvariant(), user.Disabled, user.Removed);
    }
}
