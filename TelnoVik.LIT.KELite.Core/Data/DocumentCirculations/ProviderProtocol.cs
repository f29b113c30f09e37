using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations
{
    /// <summary>A protocol of the operator's check of a sent document: what the check found.</summary>
    public interface IProviderProtocol
    {
        KELiteCheckResult CheckResult { get; }
    }

    /// <summary>The operator's protocol of a docflow's report, with its check result (a document of every kind of report to the tax service and the funds).</summary>
    public class ProviderProtocol : Document, IProviderProtocol
    {
        public ProviderProtocol()
        {
            UserType = "Результат проверки спецоператора";
        }

        public virtual KELiteCheckResult CheckResult { get; set; }
    }
}
