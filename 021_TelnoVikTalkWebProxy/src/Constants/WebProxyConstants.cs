/*
 * Exposes one compile-time string constant for callers to share.
 */
namespace TelnoVik.Talk.WebProxy.Constants;

public class WebProxyConstants
{
    public const string ExternalCalendarWebProxyExperimentName = "ExternalCalendarWebProxyExperimentName";
}
