/*
 * Identifies an owner by id and OwnerType. Instances come only from Create, because the
 * constructor is private. OwnerMap is the Mongo class map that CommonModule registers.
 */
using Backyard.Data.MongoDb;

namespace TelnoVik.Talk.Common
{
    public class Owner
    {
        private Owner(string ownerId, OwnerType ownerType)
        {
            Id = ownerId;
            Type = ownerType;
        }

        public string Id { get; private set; }
        public OwnerType Type { get; private set; }

        /// <summary>
        /// The userId argument becomes Id unchanged.
        /// </summary>
        public static Owner Create(string userId, OwnerType ownerType)
        {
            return new Owner(userId, ownerType);
        }
    }

    public class OwnerMap : MongoClassMap<Owner>
    {
    }
}
