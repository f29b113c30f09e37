/*
 * Names job form tabs, Job and Error, plus Indifferent, which is the zero default.
 */
namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public enum JobFormTab
    {
        Indifferent,

        Job,

        Error
    }
}
