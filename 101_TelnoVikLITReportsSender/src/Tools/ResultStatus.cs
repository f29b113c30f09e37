/*
 * Operation outcomes with fixed values; Empty is zero and therefore the default.
 */
namespace TelnoVik.LIT.ReportsSender.Tools
{
    public enum ResultStatus
    {
        Empty = 0,
        OK = 1,
        Error = 2,
        Cancelled = 3
    }
}
