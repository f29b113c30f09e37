/*
 * Records two metric events: form shown, labeled by invocation scenario, and button clicked,
 * labeled by button.
 */
using TelnoVik.LIT.KELite.Core.Service.Metrics;

namespace TelnoVik.LIT.ReportsSender.Gui.Questionnaires.Metrics
{
    public interface IQuestionnaireFormMetricsSender
    {
        void SubmitShowEvent(MetricsConstant.Event.Label invocationScenarioLabel);
        void SubmitClickOnTheButtonEvent(MetricsConstant.Event.Label buttonLabel);
    }
}
