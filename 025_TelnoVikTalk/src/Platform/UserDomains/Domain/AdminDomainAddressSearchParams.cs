/*
 * Filter and paging input for an admin lookup of domain addresses; Take defaults to 10.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public record AdminDomainAddressSearchParams(
    string? Url,
    bool UrlExactMatch,
    int? Skip,
    int Take = 10);
