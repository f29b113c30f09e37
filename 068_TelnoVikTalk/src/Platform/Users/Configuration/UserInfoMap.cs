using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Configuration;

/// <summary>
/// UserId is stored as an ObjectId; a guest's empty UserId cannot take that form, so it is left
/// out and read back as empty.
/// </summary>
internal class UserInfoMap : MongoClassMap<UserInfo>
{
    public UserInfoMap()
    {
        MapMember(x => x.UserId)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId))
            .SetShouldSerializeMethod(x => ((UserInfo)x).UserId != string.Empty)
            .SetDefaultValue(string.Empty);

        // AnonymousName is mapped explicitly because it is public and settable, like the other
        // members.
        MapProperty(x => x.AnonymousName);
    }
}
