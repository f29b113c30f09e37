/*
 * Builds the user predicate from a domain and GetUsersOptions, treating null options as default
 * options. All conditions are joined with AND, and each optional list or value applies only when
 * it is set. Removed, disabled and deleted-by-self users are excluded unless the matching Include
 * flag is set.
 */
using System.Linq.Expressions;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Services
{
    /// <summary>Turns GetUsersOptions into the user predicate of UsersService.Get.</summary>
    internal class UsersFilter
    {
        private readonly UserDomain _domain;
        private readonly GetUsersOptions _options;

        public UsersFilter(UserDomain domain, GetUsersOptions? options)
        {
            _domain = domain;
            _options = options ?? new GetUsersOptions();
        }

        public Expression<Func<User, bool>> BuildUserPredicate()
        {
            var domainId = _domain.Id;
            var o = _options;
            // The query is trimmed and lower-cased once, and a null or empty result adds no
            // condition.
            var query = o.Query?.Trim().ToLowerInvariant();
            // The option emails are lower-cased and then compared exactly against User.Email.
            var emails = o.Emails?.Select(e => e.ToLowerInvariant()).ToArray();
            // o is captured by reference, so its properties are read when the expression is
            // evaluated.
            return u => u.DomainId == domainId
                        && (o.IncludeRemoved || !u.Removed)
                        && (o.IncludeDisabled || !u.Disabled)
                        && (o.IncludeDeletedBySelf || !u.DeletedBySelf)
                        && (emails == null || emails.Contains(u.Email))
                        && (o.UserIds == null || o.UserIds.Contains(u.Id))
                        && (o.UserTypes == null || o.UserTypes.Contains(u.Type))
                        && (o.Post == null || u.Post == o.Post)
                        && (string.IsNullOrEmpty(query) || u.Email.Contains(query) || u.Surname.ToLower().Contains(query) || u.Firstname.ToLower().Contains(query));
        }

        /// <summary>
        /// Returns the options' filter as it is; a null value comes back unchanged.
        /// </summary>
        public UserFeatureLimitFilter CreateUserFeatureLimitFilter() => _options.UserFeatureLimitFilter!;
    }
}
