/*
 * Derives a stable identifier from a secret by hashing its UTF-8 bytes with SHA-256 and
 * hex-encoding the digest.
 */
using System.Security.Cryptography;
using System.Text;

namespace TelnoVik.Talk.Auth
{
    public static class AuthUtils
    {
        public static string GenerateAnonymousId(string anonymousSecret)
        {
            using (var hash = SHA256.Create())
            {
                var bytes = hash.ComputeHash(Encoding.UTF8.GetBytes(anonymousSecret));
                var builder = new StringBuilder();
                // Each byte becomes two uppercase hex digits, so 10 gives "0A" and the 32-byte
                // digest yields 64 characters.
                foreach (var b in bytes)
                    builder.Append(b.ToString("X2"));
                return builder.ToString();
            }
        }
    }
}
