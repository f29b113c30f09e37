/*
 * Carries a host's reported CPU load percentage and, through IValidatableObject, rejects values
 * outside 0 through 100 inclusive.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Api.Entities.Broadcasting;

[Obsolete]
public class TalkBroadcastingHostUpdateCpuParams : IValidatableObject
{
    [Required]
    public required int CurrentCpuPercent { get; init; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (CurrentCpuPercent < 0)
            yield return new ValidationResult($"{nameof(CurrentCpuPercent)} must be more than 0");

        // The upper bound is inclusive: 100 passes, and 101 yields this error.
        if (CurrentCpuPercent > 100)
            yield return new ValidationResult($"{nameof(CurrentCpuPercent)} must be less than 100");
    }
}
