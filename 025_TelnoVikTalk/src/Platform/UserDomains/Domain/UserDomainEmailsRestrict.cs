/*
 * Represents one email restricted within a user domain. Create checks the email and takes the
 * domain id from a UserDomain, then the constructor lowercases the email before storing it.
 */
using System;

using Backyard.Data;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserDomainEmailsRestrict : IHasPrimaryKey<string>
    {
        internal UserDomainEmailsRestrict(string domainId, string email, string createdBy)
        {
            DomainId = domainId;
            Email = email.ToLower();
            CreatedBy = createdBy;
        }

        public string? Id { get; private set; }

        public string DomainId { get; private set; }

        public string Email { get; private set; }

        public string CreatedBy { get; private set; }

        public bool IsHidden { get; private set; }

        public static UserDomainEmailsRestrict Create(UserDomain domain, string email, string createdBy)
        {
            if (string.IsNullOrEmpty(email))
                throw new ArgumentNullException(nameof(email));
            return new UserDomainEmailsRestrict(domain.Id, email, createdBy);
        }
    }
}
