// TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor.Metrics: the metric events of handing a report to the web editor.
using System;
using System.Collections.Generic;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor.Metrics
{
    /// <summary>
    /// Sent by name (ToString) as the event's "Status" variable.
    /// </summary>
    public enum OpenEditorOperationStatus
    {
        Success,
        Error,
        UserRefused,
        Unknown
    }

    public interface IKELiteWebEditorFormMetricsSender
    {
        void SubmitClickOnTheButtonEvent(Guid eventId, IDC dc, Event.Label button);
        /// <summary>The editor took the document.</summary>
        void SubmitOpenWebEditorEvent(Guid eventId, IDC dc, Guid documentInEditorId);
        void SubmitOpenWebEditorEvent(Guid eventId, IDC dc, OpenEditorOperationStatus status, Exception exception);
    }

    public class KELiteWebEditorFormMetricsSender : IKELiteWebEditorFormMetricsSender
    {
        private readonly IMetricsSender metricsSender;

        public KELiteWebEditorFormMetricsSender(IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        public void SubmitClickOnTheButtonEvent(Guid eventId, IDC dc, Event.Label button) =>
            Send(Event.Action.Click, button, eventId, dc, new Dictionary<string, VariableValue>());

        /// <summary>
        /// The success case always records Status "Success" together with the editor's document id.
        /// </summary>
        public void SubmitOpenWebEditorEvent(Guid eventId, IDC dc, Guid documentInEditorId) =>
            Send(Event.Action.Open, Event.Label.WebEditor, eventId, dc, new Dictionary<string, VariableValue>
                {
                    {"Status", OpenEditorOperationStatus.Success.ToString()}, {"DocumentInEditorId", documentInEditorId.ToString()}
                });

        /// <summary>
        /// Sends the status the caller gives. "Error" is added only when an exception is given, and
        /// then only its message.
        /// </summary>
        public void SubmitOpenWebEditorEvent(Guid eventId, IDC dc, OpenEditorOperationStatus status, Exception exception)
        {
            var variables = new Dictionary<string, VariableValue> {{"Status", status.ToString()}};
            if (exception != null)
                variables["Error"] = exception.Message;
            Send(Event.Action.Open, Event.Label.WebEditor, eventId, dc, variables);
        }

        /// <summary>
        /// Every event of this sender goes through here. The variables dictionary is filled
        /// further, so callers pass a fresh one each time.
        /// </summary>
        private void Send(Event.Action action, Event.Label label, Guid eventId, IDC dc, Dictionary<string, VariableValue> variables)
        {
            // Set last, so it replaces any "EventId" the caller put in.
            variables["EventId"] = eventId.ToString();
            // With no docflow, DCId and DCType are left out, and a null account is passed on to
            // ForAccountWithHeadOrg.
            if (dc != null)
            {
                variables["DCId"] = dc.Id.ToString();
                variables["DCType"] = dc.DCType.ToString();
            }
            // All events go to the UserAction topic under the KELiteWebEditor category, with the
            // path being category, action, label.
            metricsSender.Event.WithTopicKey(Topic.UserAction).WithEventPath(Event.Category.KELiteWebEditor, action, label).WithVariables(variables)
                         .ForAccountWithHeadOrg(dc?.Account).Send();
        }
    }
}
