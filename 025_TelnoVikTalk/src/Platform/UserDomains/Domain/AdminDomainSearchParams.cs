/*
 * Filter and paging input for an admin domain search; Take defaults to 10 items.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public record AdminDomainSearchParams(
    string? Name,
    string? Url,
    bool NameExactMatch,
    bool IncludeRemoved,
    int? Skip,
    int Take = 10);
