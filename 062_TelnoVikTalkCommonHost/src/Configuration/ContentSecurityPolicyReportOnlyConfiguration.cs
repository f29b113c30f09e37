/*
 * Report-only variant of the policy settings, adding no members of its own.
 */
namespace TelnoVik.Talk.Common.Host.Configuration;

public class ContentSecurityPolicyReportOnlyConfiguration : ContentSecurityPolicyConfigurationBase
{
}
