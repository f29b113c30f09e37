/*
 * Models an entry token that holds a generated key, a verified email and login, and an expiry.
 * Create fills those fields and leaves the name, picture and phone profile fields for callers to
 * set. SignInTokenService stores it through EmitEntryToken and finds it by Key alone in
 * GetEntryToken, where an expired token counts as missing.
 */
using Backyard.Data;

namespace TelnoVik.Talk.SignInTokens
{
    public class EntrySignInToken : IHasPrimaryKey<string>
    {
        private const int KeyLength = 20;

        // ReSharper disable once UnusedMember.Local
        private EntrySignInToken()
        {
        }

        public string Id { get; private set; } = null!;

        public DateTime ExpiredAt { get; private set; }

        public DateTime Created { get; private set; }

        public string Key { get; private set; } = null!;
        public string VerifiedEmail { get; private set; } = null!;
        public string VerifiedLogin { get; private set; } = null!;

        /// <summary>
        /// Create sets none of the public-setter profile fields, so they stay null until a caller
        /// assigns them, despite the non-null annotation.
        /// </summary>
        public string Firstname { get; set; } = null!;

        public string Picture { get; set; } = null!;

        public string Phone { get; set; } = null!;

        public string Lastname { get; set; } = null!;
        
        public string Patronymic { get; set; } = null!;

        public bool IsExpired => ExpiredAt <= DateTime.UtcNow;

        public static EntrySignInToken Create(string email, string login, TimeSpan expiresAt)
        {
            return new EntrySignInToken
            {
                VerifiedEmail = email,
                VerifiedLogin = login,
                Created = DateTime.UtcNow,
                ExpiredAt = DateTime.UtcNow.Add(expiresAt),
                Key = IdGenerator.Generate(KeyLength)
            };
        }
    }
}
