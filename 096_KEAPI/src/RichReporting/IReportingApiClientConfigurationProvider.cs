/*
 * Contract supplying a ReportingApiClientConfiguration from a single Get call.
 */
namespace KE.API.RichReporting
{
    public interface IReportingApiClientConfigurationProvider
    {
        ReportingApiClientConfiguration Get();
    }
}
