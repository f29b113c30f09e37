/*
 * Attempts to display the questionnaire; owner may be null, and the label records which scenario
 * invoked it.
 */
using TelnoVik.LIT.KELite.Core.Service.Metrics;

namespace TelnoVik.LIT.ReportsSender.Gui.Questionnaires
{
    public interface IQuestionnaireForm
    {
        void TryToShow([CanBeNull] System.Windows.Forms.Control owner, MetricsConstant.Event.Label invocationScenarioLabel);
    }
}
