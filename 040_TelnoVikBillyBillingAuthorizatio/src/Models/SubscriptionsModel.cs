/*
 * Wraps the subscription list returned by the select and search calls; in XML each subscription
 * element sits directly under the subscriptions root, with no inner wrapper.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

[System.Xml.Serialization.XmlRoot(ElementName = "subscriptions", Namespace = "")]
public class SubscriptionsModel
{
    [Required]
    [JsonProperty("subscriptions")]
    [System.Xml.Serialization.XmlElement(ElementName = "subscription")]
    public SubscriptionModel[] Subscriptions { get; set; } = Array.Empty<SubscriptionModel>();
}
