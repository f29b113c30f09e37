/*
 * Holds the support email address bound from configuration at startup.
 */
using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.Email.Abstractions.Configuration
{
    public class TalkSupportConfiguration
    {
        [AllowMutable]
        public string Email { get; set; } = null!;
    }
}
