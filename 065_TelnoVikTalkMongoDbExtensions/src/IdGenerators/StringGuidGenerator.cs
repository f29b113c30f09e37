/*
 * Generates document ids as new GUID strings and treats null or empty strings as unset ids.
 */
using MongoDB.Bson.Serialization;

namespace TelnoVik.Talk.MongoDb.Extensions.IdGenerators;

public class StringGuidGenerator : IIdGenerator
{
    public StringGuidGenerator()
    {
    }

    public static StringGuidGenerator Instance { get; } = new();

    public object GenerateId(object container, object document)
    {
        return Guid.NewGuid().ToString();
    }

    public bool IsEmpty(object id)
    {
        // A non-string id makes this cast throw, while a null id counts as empty.
        return string.IsNullOrEmpty((string)id);
    }
}
