using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Extensions
{
    public static class UserActorTypeExtensions
    {
        /// <summary>A registered user acts as a User actor.</summary>
        public static ActorType GetActorType(this User user) => ActorType.User;
    }
}
