/*
 * Describes one subscription with its identifiers, product code, type, state, date ticks, applying
 * method and nested services, each mapped to the same kebab-case name in JSON and XML. The
 * ShouldSerialize methods, a convention honored by both Json.NET and XmlSerializer, drop some
 * optional values from output when they are null.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

[System.Xml.Serialization.XmlRoot("subscription")]
public class SubscriptionModel
{
    [Required]
    [JsonProperty("id")]
    [System.Xml.Serialization.XmlElement("id")]
    public Guid Id { get; set; }

    [JsonProperty("recipient-id")]
    [System.Xml.Serialization.XmlElement("recipient-id")]
    public Guid? RecipientId { get; set; }

    /// <summary>
    /// RecipientId, ParentId and the two transaction ticks are omitted when null; OperatorId and
    /// the four begin and end ticks have no such method, so nothing here drops them.
    /// </summary>
    public bool ShouldSerializeRecipientId() => RecipientId.HasValue;

    [JsonProperty("operator-id")]
    [System.Xml.Serialization.XmlElement("operator-id")]
    public Guid? OperatorId { get; set; }

    [JsonProperty("parent-id")]
    [System.Xml.Serialization.XmlElement("parent-id")]
    public Guid? ParentId { get; set; }

    public bool ShouldSerializeParentId() => ParentId.HasValue;

    [Required]
    [JsonProperty("product-code")]
    [System.Xml.Serialization.XmlElement("product-code")]
    public int ProductCode { get; set; }

    [Required]
    [JsonProperty("type")]
    [System.Xml.Serialization.XmlElement("type")]
    public SubscriptionType Type { get; set; }

    [Required]
    [JsonProperty("state")]
    [System.Xml.Serialization.XmlElement("state")]
    public SubscriptionState State { get; set; }
    
    /// <summary>
    /// Dates travel as raw DateTime ticks, counted in 100-nanosecond units since 0001-01-01; new
    /// DateTime(ticks, DateTimeKind.Utc), as ActivateSubscriptionAsync uses for its own ticks,
    /// rebuilds a UTC value.
    /// </summary>
    [JsonProperty("begin-utc-date-ticks")]
    [System.Xml.Serialization.XmlElement("begin-utc-date-ticks")]
    public long? BeginUtcDateTicks { get; set; }

    [JsonProperty("end-utc-date-ticks")]
    [System.Xml.Serialization.XmlElement("end-utc-date-ticks")]
    public long? EndUtcDateTicks { get; set; }

    [JsonProperty("begin-date-ticks")]
    [System.Xml.Serialization.XmlElement("begin-date-ticks")]
    public long? BeginDateTicks { get; set; }

    [JsonProperty("end-date-ticks")]
    [System.Xml.Serialization.XmlElement("end-date-ticks")]
    public long? EndDateTicks { get; set; }

    [JsonProperty("first-transaction-utc-date-ticks")]
    [System.Xml.Serialization.XmlElement("first-transaction-utc-date-ticks")]
    public long? FirstTransactionUtcDateTicks { get; set; }

    public bool ShouldSerializeFirstTransactionUtcDateTicks() => FirstTransactionUtcDateTicks.HasValue;

    [JsonProperty("last-transaction-utc-date-ticks")]
    [System.Xml.Serialization.XmlElement("last-transaction-utc-date-ticks")]
    public long? LastTransactionUtcDateTicks { get; set; }

    public bool ShouldSerializeLastTransactionUtcDateTicks() => LastTransactionUtcDateTicks.HasValue;

    [Required]
    [JsonProperty("applying-method")]
    [System.Xml.Serialization.XmlElement("applying-method")]
    public SubscriptionApplyingMethod ApplyingMethod { get; set; }

    /// <summary>
    /// Starts as an empty array, so an object built in code or read from input that lacks services
    /// holds no null here; XmlArray with XmlArrayItem writes a services wrapper holding one service
    /// element per item.
    /// </summary>
    [Required]
    [JsonProperty("services")]
    [System.Xml.Serialization.XmlArray("services")]
    [System.Xml.Serialization.XmlArrayItem("service")]
    public SubscriptionServiceModel[] Services { get; set; } = Array.Empty<SubscriptionServiceModel>();
}
