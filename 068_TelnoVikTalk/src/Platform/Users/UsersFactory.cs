/*
 * Builds a minimal User for a domain. Every profile string is empty, the optional fields are null,
 * and the email is set only when given.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users
{
	public class UsersFactory
	{
		public static User Create(UserDomain domain, string key, string? email = null)
		{
			var user = User.Create(domain, key, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, email ?? string.Empty, string.Empty, string.Empty, null, null, null, null, null, null);
			// Replaces whatever Id User.Create assigned, so Id equals the key.
			user.Id = key;
			return user;
		}
	}
}
