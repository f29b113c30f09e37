/*
 * Query record for searching domain addresses by URL; Take defaults to 10.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public record AdminDomainAddressSearchParams(
        string Url,
        bool UrlExactMatch,
        int? Skip,
        int Take = 10);
}
