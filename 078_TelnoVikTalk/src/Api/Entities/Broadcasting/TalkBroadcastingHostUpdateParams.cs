/*
 * Carries an update for one broadcasting host: address, tags, name and CPU budget figures.
 * Validate adds object-level checks on top of the attribute checks. Its two checks are
 * independent, so a single request can return both errors.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.Api.Entities.Broadcasting;

public record TalkBroadcastingHostUpdateParams : IValidatableObject
{
    [Required]
    public required string HostAddress { get; init; }

    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    public bool Active { get; init; }

    public required List<string> Tags { get; init; }

    [Required]
    public int TotalCpuPercent { get; init; }

    [Required]
    public int MaxCpuToUse { get; init; }

    [Required]
    public int ApproximateVideoCpuPercent { get; init; }

    [Required]
    public int ApproximateAudioCpuPercent { get; init; }

    public required string HostName { get; init; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // Only values above 100 fail, so 100 itself passes while 120 yields an error.
        if (MaxCpuToUse > 100)
            yield return new ValidationResult(errorMessage: $"{nameof(MaxCpuToUse)} must be less than 100");

        // The pull-tag check runs only on-prem. The match is exact and case-sensitive, so "pull"
        // is rejected but "Pull" is not, and a null Tags list yields no error.
        if (EnvironmentSettings.IsOnPrem())
        {
            // Поддержка feature-флагов на pull коммункации для OnPrem пока нигде не реализована, не поддерживаем пул-коммуникацию
            if (Tags?.Contains(value: "pull") ?? false)
                yield return new ValidationResult(errorMessage: "Pull communication tag is not supported for OnPrem");
        }
    }
}
