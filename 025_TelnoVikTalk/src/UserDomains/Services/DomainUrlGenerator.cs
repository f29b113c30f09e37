/*
 * Produces a free host name for a new user domain. It joins an eight-character random
 * lowercase-alphanumeric label to a fixed base domain, asks IUserDomainsService whether that host
 * already exists, and tries up to three times before it throws DomainUrlGenerationException.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using TelnoVik.Talk.UserDomains.Exceptions;

namespace TelnoVik.Talk.UserDomains.Services
{
    public class DomainUrlGenerator : IDomainUrlGenerator
    {
        public async Task<string> Generate()
        {
            // Each attempt draws a new random label, so a collision costs one extra lookup rather
            // than failing at once.
            for (var i = 0; i < GenerateAttemptsCount; i++)
            {
                var randomName = GetRandomName();
                var domainUrl = $"{randomName}.{BaseDomain}";

                if (!await DomainExists(domainUrl))
                {
                    return domainUrl;
                }
            }

            // Reached only when all three candidate hosts were already found by the domain
            // service.
            throw new DomainUrlGenerationException();
        }

        private async Task<bool> DomainExists(string domainUrl)
        {
            return await _domainsService.FindDomain(domainUrl, false, false) != null;
        }

        private static string GetRandomName()
        {
            var byteSequence = RandomNumberGenerator.GetBytes(KeyLength);

            var sb = new StringBuilder(KeyLength);
            foreach (var b in byteSequence)
            {
                // Each random byte picks one of the 36 characters by its remainder. For example,
                // byte 200 gives 200 % 36 = 20, which is 'k'.
                sb.Append(HashChars[b % HashChars.Length]);
            }

            return sb.ToString();
        }

        public DomainUrlGenerator(IUserDomainsService domainsService)
        {
            _domainsService = domainsService;
        }

        private readonly IUserDomainsService _domainsService;

        private const int GenerateAttemptsCount = 3;

        private const string BaseDomain = "meetings.example";

        private static readonly int KeyLength = 8;
        private static readonly char[] HashChars = "0123456789abcdefghijklmnopqrstuvwxyz".ToCharArray();
    }
}
