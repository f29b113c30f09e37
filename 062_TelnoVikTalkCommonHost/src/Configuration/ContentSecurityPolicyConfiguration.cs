/*
 * Content security policy settings that add a nested report-only section to the inherited ones.
 */
namespace TelnoVik.Talk.Common.Host.Configuration;

public class ContentSecurityPolicyConfiguration : ContentSecurityPolicyConfigurationBase
{
    public ContentSecurityPolicyReportOnlyConfiguration ReportOnly { get; init; } = null!;
}
