/*
 * Decides from a job action type and a non-null job sequence whether the questionnaire form should
 * be shown.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.ReportsSender.Gui.Questionnaires
{
    public interface IQuestionnaireFormDisplayDetector
    {
        bool NeedToShow(JobFormActionType actionType, [NotNull] IEnumerable<IJob> jobs);
    }
}
