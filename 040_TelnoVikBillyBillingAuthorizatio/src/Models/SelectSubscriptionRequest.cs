/*
 * Select request body, whose Guid array is written as ids in JSON and as repeated id elements
 * under an ids root in XML.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

[System.Xml.Serialization.XmlRoot(ElementName = "ids", Namespace = "")]
public class SelectSubscriptionRequest
{
    [Required]
    [JsonProperty("ids")]
    [System.Xml.Serialization.XmlElement("id")]
    public Guid[] SubscriptionIds { get; set; } = default!;
}
