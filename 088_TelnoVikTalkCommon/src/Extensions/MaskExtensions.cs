/*
 * Masks email addresses and logins for display with a fixed run of eight asterisks, so the length
 * of the hidden part is not revealed.
 */
using System.Text.RegularExpressions;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class MaskExtensions
    {
        private static readonly Regex Email = new("(?<=.).+(?=.@)", RegexOptions.Compiled);
        private static readonly string EmailMask = new('*', 8);

        public static string MaskEmail(this string email)
        {
            return string.IsNullOrEmpty(email) ? email : Email.Replace(email, _ => EmailMask);
        }

        public static string MaskLogin(this string login)
        {
            if (string.IsNullOrEmpty(login))
                return login;
            // Keeps two characters at each end, so "alice" becomes "al********ce"; the range needs
            // a login of at least two characters.
            var firstPart = login[..2];
            var secondPart = new string('*', 8);
            return string.Concat(firstPart, secondPart, login[^2..]);
        }
    }
}
