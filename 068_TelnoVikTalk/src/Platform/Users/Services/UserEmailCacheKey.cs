/*
 * Cache key that pairs a domain id with an email, compared by value.
 */
namespace TelnoVik.Talk.Platform.Users.Services
{
	internal record struct UserEmailCacheKey(string DomainId, string Email);
}
