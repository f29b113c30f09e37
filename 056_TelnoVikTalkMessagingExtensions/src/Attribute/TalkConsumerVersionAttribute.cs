/*
 * Class-level attribute describing a consumer's old and new versions, both published by default,
 * with an old endpoint name and an old definition type.
 */
using System;

using TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition;

namespace TelnoVik.Talk.Messaging.Extensions.Attribute;

[AttributeUsage(AttributeTargets.Class)]
public class TalkConsumerVersionAttribute : System.Attribute
{
    public string OldVersion { get; set; }
    public string NewVersion { get; set; }
    public bool PublishOldVersion { get; set; } = true;
    public bool PublishNewVersion { get; set; } = true;
    /// <summary>
    /// Stored as an open generic type, with no consumer type argument filled in.
    /// </summary>
    public Type OldConsumerDefinitionType { get; set; } = typeof(BroadcastingConsumerDefinition<>);

    public string OldEndpointName { get; set; }
}
