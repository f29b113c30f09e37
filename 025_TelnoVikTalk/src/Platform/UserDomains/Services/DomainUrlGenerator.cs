/*
 * Produces third-level domain URLs of the form name.base that no existing domain uses, checking
 * each candidate through IUserDomainsService.FindDomain. Generate draws up to three random
 * eight-character names from digits and lowercase letters and returns the first free one, throwing
 * DomainUrlGenerationException when all three are taken. EnsureDomainUrl checks a caller-supplied
 * name once and throws BadRequestException with DuplicateDomainAddress if it is taken. Neither
 * method stores the URL, so a name found free here is not reserved.
 */
using System.Security.Cryptography;
using System.Text;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Exceptions;

namespace TelnoVik.Talk.Platform.UserDomains.Services;

public class DomainUrlGenerator : IDomainUrlGenerator
{
    public DomainUrlGenerator(IUserDomainsService domainsService)
    {
        _domainsService = domainsService;
    }

    public async Task<string> Generate(string baseDomainAddress)
    {
        for (var i = 0; i < GenerateAttemptsCount; i++)
        {
            var friendlyName = GetRandomName();
            var domainUrl = $"{friendlyName}.{baseDomainAddress}";
            if (!await DomainExists(domainUrl))
                return domainUrl;
        }

        throw new DomainUrlGenerationException();
    }

    public async Task<string> EnsureDomainUrl(string friendlyName, string baseDomainAddress)
    {
        var domainUrl = $"{friendlyName}.{baseDomainAddress}";
        if (!await DomainExists(domainUrl))
            return domainUrl;

        throw new BadRequestException(ErrorCodes.Domains.DuplicateDomainAddress);
    }

    private async Task<bool> DomainExists(string domainUrl)
    {
        var domain = await _domainsService.FindDomain(domainUrl, false);
        return domain != null;
    }

    private static string GetRandomName()
    {
        var key = RandomNumberGenerator.GetBytes(KeyLength);
        var sb = new StringBuilder(KeyLength);
        foreach (var b in key)
            sb.Append(HashChars[b % HashChars.Length]);
        return sb.ToString();
    }

    private static readonly int KeyLength = 8;
    // 0-9, a-z
    private static readonly char[] HashChars = "0123456789abcdefghijklmnopqrstuvwxyz".ToCharArray();
    private const int GenerateAttemptsCount = 3;

    private readonly IUserDomainsService _domainsService;
}
