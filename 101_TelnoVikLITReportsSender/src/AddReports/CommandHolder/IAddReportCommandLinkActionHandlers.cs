namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    /// <summary>Does what a link of a tax report's adding warning offers (adds the missing organization).</summary>
    public interface IAddFnsReportCommandLinkActionHandler : IAddReportCommandLinkActionHandler
    {
    }

    /// <summary>Does what a link of a pension fund report's adding warning offers.</summary>
    public interface IAddPfrReportCommandLinkActionHandler : IAddReportCommandLinkActionHandler
    {
    }
}
