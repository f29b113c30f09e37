using System;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// A request to one Cerberus service, sent as the "service" query parameter.
    /// </summary>
    public interface IServiceNameRequest
    {
        string Service { get; }
    }

    /// <summary>
    /// A request about one Cerberus target ("cerberus-target-type" and "cerberus-target-id").
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public interface ICerberusTargetRequest
    {
        ICerberusTargetId CerberusTarget { get; }
    }

    /// <summary>
    /// A request about one kind of outside target ("external-target-type").
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public interface IExternalTargetRequest
    {
        ExternalTargetType ExternalTargetType { get; }
    }

    /// <summary>
    /// The outside side of an integration; read back through ExternalTargetJsonConverter.
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    [JsonConverter(typeof(ExternalTargetJsonConverter))]
    public interface IExternalTarget
    {
        IExternalTargetId Id { get; }
    }

    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public interface IExternalTargetId
    {
        ExternalTargetType Type { get; }
    }

    /// <summary>
    /// A broken rule found by a constraints check.
    /// </summary>
    public interface IViolation
    {
        ViolationType Type { get; }
    }

    public enum ViolationType
    {
        InsufficientPasswordStrength,
        NotAllowedAuthenticationMethod,
        SingleFactorAuthentication
    }
}
