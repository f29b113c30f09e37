/*
 * One item of the array returned by the news-by-services call; with no JsonProperty or XML
 * attributes, its wire names follow the serializer's defaults.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

public class ServiceSubscriptionNew
{
    [Required]
    public Guid SubscriptionId { get; set; }

    public DateTime? BeginDate { get; set; }
    public DateTime? EndDate { get; set; }

    [Required]
    public SubscriptionTimelineType TimelineType { get; set; }

    [Required]
    public SubscriptionState State { get; set; }

    [Required]
    public long Timestamp { get; set; }
}
