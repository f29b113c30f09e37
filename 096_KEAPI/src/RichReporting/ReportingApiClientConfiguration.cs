namespace KE.API.RichReporting
{
    /// <summary>
    /// Settings of the rich reporting API client, given by IReportingApiClientConfigurationProvider.
    /// </summary>
    public class ReportingApiClientConfiguration
    {
    }
}
