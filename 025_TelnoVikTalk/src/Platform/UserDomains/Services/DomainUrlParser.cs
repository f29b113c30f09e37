/*
 * Splits domain URLs at dots, treating the first label as the friendly name and everything after
 * it as the base domain, and validates friendly names for new domains. A URL needs at least
 * MinDomainParts labels: two on-prem, three elsewhere.
 */
using System.Text.RegularExpressions;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Exceptions;

namespace TelnoVik.Talk.Platform.UserDomains.Services;

public static class DomainUrlParser
{
    public static string GetBaseDomain(string domainUrl)
    {
        // Too few labels returns the default base rather than failing, e.g. off-prem "test.ru" has
        // two parts and yields "meetings.example", while "abcd.service.tld" yields "service.tld".
        if (domainUrl.Split('.').Length < MinDomainParts)
            return DefaultDomainName;
        var idx = domainUrl.IndexOf('.');
        return idx < 0 ? DefaultDomainName : domainUrl.Substring(idx + 1);
    }

    public static string GetDomainFriendlyName(string domainUrl)
    {
        var parts = domainUrl.Split('.');
        if (parts.Length < MinDomainParts)
            throw new IncorrectDomainUrlException(domainUrl);
        return parts[0];
    }

    public static bool CheckIsDomainUrlCorrect(string domainUrl)
    {
        // A URL with too few labels throws IncorrectDomainUrlException here instead of returning
        // false.
        var friendlyName = GetDomainFriendlyName(domainUrl);

        var friendlyNameLength = friendlyName.Length;
        // A friendly name is accepted only at 4 to 32 characters, made of ASCII letters, digits or
        // hyphens, not starting or ending with a hyphen and passing the ContainsAdjacentChar
        // check.
        if (friendlyNameLength is < MinThirdLevelDomainLengthToCreate or > MaxThirdLevelDomainLengthToCreate)
            return false;

        if (!DomainNameRegex.IsMatch(friendlyName))
            return false;

        if (friendlyName.StartsWith('-') || friendlyName.EndsWith('-'))
            return false;

        if (friendlyName.ContainsAdjacentChar('-'))
            return false;

        return true;
    }

    private const int MinThirdLevelDomainLengthToCreate = 4;
    private const int MaxThirdLevelDomainLengthToCreate = 32;

    private const string DefaultDomainName = "meetings.example";

    // теперь на проде адреса выглядят как subdomain.service.tld
    // в Онпреме в настройках адреса тестовой компании может быть указан просто test.ru
    private static readonly int MinDomainParts = EnvironmentSettings.IsOnPrem() ? 2 : 3;

    private static readonly Regex DomainNameRegex = new("^[A-Za-z0-9-]+$", RegexOptions.Compiled);
}
