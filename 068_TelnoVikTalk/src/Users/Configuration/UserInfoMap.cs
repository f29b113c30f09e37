using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Configuration
{
    internal class UserInfoMap : MongoClassMap<UserInfo>
    {
        public UserInfoMap()
        {
            // Stored as an ObjectId, so the string must be a valid 24-digit hex id; an empty one is
            // left out and read back as empty.
            MapMember(c => c.UserId)
                .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId))
                .SetShouldSerializeMethod(x => ((UserInfo)x).UserId != string.Empty)
                .SetDefaultValue(string.Empty);

            // Keeps the anonymous name in the stored document along with the user id.
            MapProperty(c => c.AnonymousName);
        }
    }
}
