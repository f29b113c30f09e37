/*
 * Ties an email address to a domain's id. Create rejects a null or empty email with
 * ArgumentNullException and stores it lowercased with ToLower, which uses the current culture. Id
 * is never assigned here.
 */
using System;

using Backyard.Data;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class UserDomainEmailsRestrict : IHasPrimaryKey<string>
    {
        internal UserDomainEmailsRestrict(string domainId, string email)
        {
            DomainId = domainId;
            Email = email.ToLower();
        }

        public string Id { get; private set; }
        public string DomainId { get; private set; }
        public string Email { get; private set; }

        public static UserDomainEmailsRestrict Create(UserDomain domain, string email)
        {
            if (string.IsNullOrEmpty(email))
                throw new ArgumentNullException(nameof(email));
            return new UserDomainEmailsRestrict(domain.Id, email);
        }
    }
}
