using Newtonsoft.Json;
using Portal.DataModel.CerberusV2_2.Converters;

namespace Portal.DataModel.CerberusV2_2
{
    /// <summary>
    /// The Cerberus side of an integration: an object or roles; read back through CerberusTargetJsonConverter.
    /// </summary>
    [JsonConverter(typeof(CerberusTargetJsonConverter))]
    public interface ICerberusTarget
    {
        CerberusTargetType Type { get; }
    }
}
