/*
 * One condition of a good: its type, done flag, ticks and optional execution date.
 */
using System;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

public class ConditionDto
{
    public ConditionType Type { get; set; }
    public bool IsDone { get; set; }
    public long Ticks { get; set; }
    public DateTime? ExecutionDate { get; set; }
}
