/*
 * Describes one resource of a subscription service: identity, names, type, traffic type,
 * limitation and the optional count and spent count, using the same kebab-case names in JSON and
 * XML.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

[System.Xml.Serialization.XmlRoot("resource")]
public class SubscriptionResourceModel
{
    [Required]
    [JsonProperty("id")]
    [System.Xml.Serialization.XmlElement("id")]
    public Guid Id { get; set; }

    [JsonProperty("count")]
    [System.Xml.Serialization.XmlElement("count")]
    public decimal? Count { get; set; }

    /// <summary>
    /// Count is left out of output when null, and SpentCount follows the same rule below.
    /// </summary>
    public bool ShouldSerializeCount() => Count.HasValue;

    [Required]
    [JsonProperty("named-id")]
    [System.Xml.Serialization.XmlElement("named-id")]
    public string NamedId { get; set; } = default!;

    [Required]
    [JsonProperty("name")]
    [System.Xml.Serialization.XmlElement("name")]
    public string Name { get; set; } = default!;

    [Required]
    [JsonProperty("type")]
    [System.Xml.Serialization.XmlElement("type")]
    public ResourceType Type { get; set; }

    [JsonProperty("traffic-type")]
    [System.Xml.Serialization.XmlElement("traffic-type")]
    public TrafficType? TrafficType { get; set; }

    /// <summary>
    /// Null and TrafficType.None are both left out, so only a concrete traffic type is written, and
    /// a None value comes back as null when that output is read again.
    /// </summary>
    public bool ShouldSerializeTrafficType()
    {
        if (TrafficType == null)
            return false;
        return TrafficType != Models.TrafficType.None;
    }

    [Required]
    [JsonProperty("limitation")]
    [System.Xml.Serialization.XmlElement("limitation")]
    public ResourceLimitationType Limitation { get; set; }

    [JsonProperty("spent-count")]
    [System.Xml.Serialization.XmlElement("spent-count")]
    public decimal? SpentCount { get; set; }

    public bool ShouldSerializeSpentCount() => SpentCount.HasValue;
}
