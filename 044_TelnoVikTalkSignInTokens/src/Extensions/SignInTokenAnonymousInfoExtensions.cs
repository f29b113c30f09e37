/*
 * Turns a token's anonymous info into an anonymous UserInfo by passing its Name and AnonymousId to
 * UserInfo.CreateAnonymous.
 */
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.SignInTokens.Extensions
{
    public static class SignInTokenAnonymousInfoExtensions
    {
        public static UserInfo ToUserInfo(this SignInTokenAnonymousInfo anonymousInfo)
        {
            return UserInfo.CreateAnonymous(anonymousInfo.Name, anonymousInfo.AnonymousId);
        }
    }
}
