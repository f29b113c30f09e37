/*
 * Activation request body whose optional UTC time, named activation-time-utc in JSON and XML,
 * stays null when no ticks are given.
 */
using System;

using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

[System.Xml.Serialization.XmlRoot(ElementName = "subscription-activation-parameters")]
public class ActivationSubscriptionModel
{
    [System.Xml.Serialization.XmlElement(ElementName = "activation-time-utc")]
    [JsonProperty("activation-time-utc")]
    public DateTime? ActivationTimeUtc { get; set; }
}
