using Newtonsoft.Json;
using Portal.DataModel.CerberusV2_2.Converters;

namespace Portal.DataModel.CerberusV2_2.Entities.Integrations.ExternalTarget
{
    /// <summary>
    /// The outside side of an integration; read back through ExternalTargetJsonConverter.
    /// </summary>
    [JsonConverter(typeof(ExternalTargetJsonConverter))]
    public interface IExternalTarget
    {
        IExternalTargetId Id { get; }
    }

    public interface IExternalTargetId
    {
        ExternalTargetType Type { get; }
    }
}
