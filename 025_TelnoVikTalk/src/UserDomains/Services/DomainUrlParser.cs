/*
 * Takes the leftmost label of a dotted domain URL and decides whether that label may be used for a
 * new domain, checking its length, its allowed characters and where hyphens may appear.
 */
using System;
using System.Text.RegularExpressions;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.UserDomains.Exceptions;

namespace TelnoVik.Talk.UserDomains.Services
{
    public static class DomainUrlParser
    {
        public static string GetDomainName(string domainUrl)
        {
            var domainUrlParts = domainUrl.Split(".");
            // With three parts required, "team.meetings.example" yields "team" and
            // "meetings.example" throws. When IsOnPrem() is true, two parts are enough.
            if (domainUrlParts.Length < MinDomainParts)
            {
                throw new IncorrectDomainUrlException(domainUrl);
            }

            return domainUrlParts[0];
        }

        /// <summary>
        /// Имя домена не может быть менее минимального количества символов и более максимального  и содержать запрещенные символы
        /// </summary>
        public static bool CheckIsDomainUrlCorrect(string domainUrl)
        {
            // A URL with too few dot-separated parts throws IncorrectDomainUrlException here
            // instead of returning false.
            var domainName = GetDomainName(domainUrl);
            if (domainName.Length < MinThirdLevelDomainLengthToCreate || domainName.Length > MaxThirdLevelDomainLengthToCreate)
            {
                return false;
            }

            if (!DomainNameRegex.IsMatch(domainName))
            {
                return false;
            }

            // The regex accepts a hyphen in any position, so the first and last characters are
            // checked separately. For example, "-team" and "team-" fail here.
            if (domainName.StartsWith('-') || domainName.EndsWith('-'))
            {
                return false;
            }

            if (domainName.ContainsAdjacentChar('-'))
            {
                return false;
            }

            return true;
        }

        private static readonly Regex DomainNameRegex = new("^[A-Za-z0-9-]+$", RegexOptions.Compiled);

        private const int MinThirdLevelDomainLengthToCreate = 4;
        private const int MaxThirdLevelDomainLengthToCreate = 32;

        /// <summary>
        /// The static field is set once, when the class is first used, so IsOnPrem() is not
        /// evaluated again afterwards.
        /// </summary>
        private static readonly int MinDomainParts = EnvironmentSettings.IsOnPrem() ? 2 : 3;
    }
}
