/*
 * Single call returning log data packaged with its size as IDataWithSize.
 */
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.ReportsSender.Support
{
    public interface IZippedLogsProvider
    {
        IDataWithSize Get();
    }
}
