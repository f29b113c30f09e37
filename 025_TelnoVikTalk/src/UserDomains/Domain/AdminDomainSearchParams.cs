/*
 * Search filters for listing domains in admin views; Take defaults to ten.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public record AdminDomainSearchParams(
    string Name,
    string Url,
    bool NameExactMatch,
    bool IncludeRemoved,
    int? Skip,
    int Take = 10);
