using TelnoVik.Talk.Experiments.Models.Rules;

namespace TelnoVik.Talk.Experiments.Models;

/// <summary>
/// Carries the request values that scopes, domain lists and each rule type test against.
/// </summary>
public class ExperimentOptions
{
    public string? UserId { get; set; }

    public string? DomainAddress { get; set; }

    public string? CustomProperty { get; set; }
    
    public ExperimentScope? Scope { get; set; }
}
