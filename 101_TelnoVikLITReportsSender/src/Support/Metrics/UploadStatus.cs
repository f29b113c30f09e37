/*
 * Two upload outcomes; OK is zero, so it is the default value.
 */
namespace TelnoVik.LIT.ReportsSender.Support.Metrics
{
    public enum UploadStatus
    {
        OK,
        Error
    }
}
