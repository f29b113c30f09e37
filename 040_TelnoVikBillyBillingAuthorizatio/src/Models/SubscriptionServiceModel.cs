/*
 * Describes one service inside a subscription with its id, names and resources; Resources starts
 * as an empty array and is written in XML as a resources wrapper holding one resource element per
 * item.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

[System.Xml.Serialization.XmlRoot("service")]
public class SubscriptionServiceModel
{
    [Required]
    [JsonProperty("id")]
    [System.Xml.Serialization.XmlElement("id")]
    public Guid Id { get; set; }

    [Required]
    [JsonProperty("named-id")]
    [System.Xml.Serialization.XmlElement("named-id")]
    public string NamedId { get; set; } = default!;

    [Required]
    [JsonProperty("name")]
    [System.Xml.Serialization.XmlElement("name")]
    public string Name { get; set; } = default!;

    [Required]
    [JsonProperty("resources")]
    [System.Xml.Serialization.XmlArray("resources")]
    [System.Xml.Serialization.XmlArrayItem("resource")]
    public SubscriptionResourceModel[] Resources { get; set; } = Array.Empty<SubscriptionResourceModel>();
}
