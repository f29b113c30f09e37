/*
 * Stores ExperimentScope as its name string and reads it back leniently.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Experiments.Models;

namespace TelnoVik.Talk.Experiments.Configuration;

internal class ExperimentScopeSerializer : SerializerBase<ExperimentScope>
{
    public override ExperimentScope Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        // Parsing is case-sensitive and also accepts digit strings, so IsDefined rejects undefined
        // numbers such as "42"; those, any unrecognized name and a stored "Unknown" all come back
        // as Unknown, which ExperimentService then logs.
        return Enum.TryParse(context.Reader.ReadString(), out ExperimentScope value) && Enum.IsDefined(value) && value != ExperimentScope.Unknown
                   ? value
                   : ExperimentScope.Unknown;
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, ExperimentScope value)
    {
        context.Writer.WriteString(value.ToString());
    }
}
