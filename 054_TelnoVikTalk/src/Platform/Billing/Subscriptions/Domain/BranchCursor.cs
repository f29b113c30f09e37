/*
 * Holds a required start time plus an optional last date and id.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public record BranchCursor
{
    public required DateTime From { get; init; }
    public DateTime? LastDate { get; init; }
    public string? LastId { get; init; }
}
