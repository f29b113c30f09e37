/*
 * Holds one record that grants a feature to a single user of a domain, together with who created
 * the grant and when, built only through the static Create factory.
 */
using Backyard.Data;

using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.UsersFeatures.Domain
{
    public class UserFeature : IHasPrimaryKey<string>
    {
        /// <summary>
        /// Creates an empty instance with no values set; the public Create factory always goes
        /// through the private constructor instead.
        /// </summary>
        internal UserFeature()
        {
        }

        private UserFeature(string domainId, FeatureType featureType, string userId, string createBy, DateTime created)
        {
            FeatureType = featureType;
            UserId = userId;
            CreateBy = createBy;
            Created = created;
            DomainId = domainId;
        }

        public FeatureType FeatureType { get; private set; }
        public string UserId { get; private set; }
        public string DomainId { get; private set; }
        public string CreateBy { get; private set; }
        public DateTime Created { get; private set; }
        /// <summary>
        /// The constructor never sets Id, so it stays null until storage gives it a value on
        /// insert.
        /// </summary>
        public string Id { get; private set; }

        public static UserFeature Create(string domainId, FeatureType featureType, string user, string createBy)
        {
            // The timestamp is taken in UTC at the moment of creation, not supplied by the caller.
            var now = DateTime.UtcNow;
            return new UserFeature(domainId, featureType, user, createBy, now);
        }
    }
}
