/*
 * Stores an anonymous display name and id. Outside the class it is built only through Create,
 * which rejects a null or empty name with ArgumentException but accepts any anonymous id.
 */
using System;

namespace TelnoVik.Talk.SignInTokens
{
    public class SignInTokenAnonymousInfo
    {
        // ReSharper disable once UnusedMember.Local
        private SignInTokenAnonymousInfo()
        {
        }

        public string Name { get; private set; } = null!;
        public string AnonymousId { get; private set; } = null!;

        public static SignInTokenAnonymousInfo Create(string name, string anonymousId)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Anonymous name must be set", nameof(name));
            return new SignInTokenAnonymousInfo
            {
                Name = name,
                AnonymousId = anonymousId,
            };
        }
    }
}
