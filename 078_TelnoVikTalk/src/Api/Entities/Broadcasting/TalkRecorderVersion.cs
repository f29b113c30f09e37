/*
 * Recorder version with a usage percent of 0–100 and a domain list.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Api.Entities.Broadcasting
{
    public record TalkRecorderVersion(string Version, [Range(0, 100)] int UsagePercent, string[] Domains);
}
