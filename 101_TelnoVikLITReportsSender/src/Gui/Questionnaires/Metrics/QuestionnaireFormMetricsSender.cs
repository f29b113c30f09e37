/*
 * Both public methods send one user-action event in the button category through the metrics
 * sender. They differ only in the action (show or click) and the label passed on: the case the
 * window was shown in, or the button the user pressed.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.ReportsSender.Gui.Questionnaires.Metrics
{
    /// <summary>The question window's events: asked (in which case), and the button the user answered with.</summary>
    public class QuestionnaireFormMetricsSender : IQuestionnaireFormMetricsSender
    {
        public QuestionnaireFormMetricsSender([NotNull] IMetricsSender metricsSender)
        {
            // A null sender is refused here, so Submit uses it without checks.
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        public void SubmitShowEvent(Event.Label invocationScenarioLabel) => Submit(Event.Action.Show, invocationScenarioLabel);

        public void SubmitClickOnTheButtonEvent(Event.Label buttonLabel) => Submit(Event.Action.Click, buttonLabel);

        private void Submit(Event.Action action, Event.Label label)
        {
            // The path is category, action, label, with no fourth part and no variables.
            metricsSender
                .Event
                .WithTopicKey(Topic.UserAction)
                .WithEventPath(Event.Category.Button, action, label, null)
                .WithVariables(null)
                .Send();
        }

        private readonly IMetricsSender metricsSender;
    }
}
