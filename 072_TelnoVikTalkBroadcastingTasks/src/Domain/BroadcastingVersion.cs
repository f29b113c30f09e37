/*
 * Holds a version, usage percent and domains; Empty has no version.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Domain;

public record BroadcastingVersion(string? Version, int UsagePercent, string[] Domains)
{
    public static BroadcastingVersion Empty => new(null, 0, []);
}
