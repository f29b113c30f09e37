/*
 * Models the reply of the subscriptions/news call, where SubscriptionNews holds an optional array
 * of SubscriptionNew entries, each naming a subscription, its product code and a timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

public class SubscriptionNew
{
    [Required]
    [JsonProperty("subscription-id")]
    [System.Xml.Serialization.XmlElement("subscription-id")]
    public Guid SubscriptionId { get; set; }

    [Required]
    [JsonProperty("product-code")]
    [System.Xml.Serialization.XmlElement("product-code")]
    public int ProductCode { get; set; }

    [Required]
    [JsonProperty("timestamp")]
    [System.Xml.Serialization.XmlElement("timestamp")]
    public long Timestamp { get; set; }
}

[System.Xml.Serialization.XmlRoot(ElementName = "news", Namespace = "")]
public class SubscriptionNews
{
    /// <summary>
    /// News may be null, so callers must check it; in XML each entry is a new element placed
    /// directly under the news root.
    /// </summary>
    [JsonProperty("news")]
    [System.Xml.Serialization.XmlElement("new")]
    public SubscriptionNew[]? News { get; set; }
}
