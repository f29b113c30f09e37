/*
 * Job decision maker that additionally accepts a non-null owner window via SetOwner.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public interface IJobDecisionMakerWithUi : IJobDecisionMaker
    {
        void SetOwner([NotNull] IWin32Window ownerWindow);
    }
}
