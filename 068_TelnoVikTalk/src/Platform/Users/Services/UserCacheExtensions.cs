/*
 * Builds a user's email cache key from its domain id and email address.
 */
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services
{
	internal static class UserCacheExtensions
	{
		public static UserEmailCacheKey GetEmailCacheKey(this User user)
		{
			return new UserEmailCacheKey(user.DomainId, user.Email);
		}
	}
}
