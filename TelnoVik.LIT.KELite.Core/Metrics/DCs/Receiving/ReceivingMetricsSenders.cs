// TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving: the metric events of receiving docflows: what the user clicked to
// receive, what a request of the docflows list found, whether a docflow was received, and what was done with the
// docflows that were not.
using System;
using System.Collections.Generic;
using System.Linq;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving
{
    /// <summary>
    /// Each click method sends a Click action labelled with its button and carries the tab as its
    /// only variable. The job methods carry the job's MetricsEventId under RequestId.
    /// </summary>
    public interface IRequestDocflowsMetricsSender
    {
        /// <summary>The current tab is the page of the main window the button was clicked on.</summary>
        void SubmitClickReceiveForActiveAccountsButtonEvent(string currentTab);
        void SubmitClickReceiveForAccountButtonEvent(string currentTab, IAccount account);
        void SubmitClickReceiveWithSelectPeriodButtonEvent(string currentTab, IAccount account);
        void SubmitClickSendAndReceiveButtonEvent(string currentTab);
        void SubmitClickCheckAndReceiveButtonEvent(string currentTab);

        /// <summary>The user opened the details of a docflow that failed to be received (sent once a job).</summary>
        void TrySubmitShowDetailedErrorEvent(RequestKELiteDocflowJobBase job);

        /// <summary>The request read the docflows list.</summary>
        void SubmitDocflowsListReceivedEvent(RequestDocflowsListJobBase job, ICollection<KELiteDocflow> docflows);

        /// <summary>The docflow was received, or failed to be.</summary>
        void SubmitDocflowReceivedEvent(RequestKELiteDocflowJobBase job, bool received);
    }

    /// <summary>
    /// Every event goes out under the user-action topic and the docflows-receiving category. The
    /// click events differ only in their label and in whether an account is attached. The job
    /// events take the account from the job itself.
    /// </summary>
    public class RequestDocflowsMetricsSender : IRequestDocflowsMetricsSender
    {
        private readonly IMetricsSender metricsSender;
        /// <summary>
        /// Holds the ids of the jobs whose details event has already been sent. It only grows while
        /// the sender lives and is shared by all callers, so TrySubmitShowDetailedErrorEvent reads
        /// and adds under a lock on it.
        /// </summary>
        private readonly HashSet<Guid> detailedErrorsShown = new HashSet<Guid>();

        public RequestDocflowsMetricsSender(IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        /// <summary>
        /// The active-accounts, send-and-receive and check-and-receive buttons pass a null account
        /// to the event, since they are not tied to one account.
        /// </summary>
        public void SubmitClickReceiveForActiveAccountsButtonEvent(string currentTab) => SubmitClick(Event.Label.ReceiveForActiveAccountsButton, currentTab, null);

        public void SubmitClickReceiveForAccountButtonEvent(string currentTab, IAccount account) => SubmitClick(Event.Label.ReceiveForAccountButton, currentTab, account);

        public void SubmitClickReceiveWithSelectPeriodButtonEvent(string currentTab, IAccount account) => SubmitClick(Event.Label.ReceiveWithSelectPeriodButton, currentTab, account);

        public void SubmitClickSendAndReceiveButtonEvent(string currentTab) => SubmitClick(Event.Label.SendAndReceiveButton, currentTab, null);

        public void SubmitClickCheckAndReceiveButtonEvent(string currentTab) => SubmitClick(Event.Label.CheckAndReceiveButton, currentTab, null);

        public void TrySubmitShowDetailedErrorEvent(RequestKELiteDocflowJobBase job)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            // HashSet.Add returns false for an id already present, so the check and the add happen
            // in one step. For example, two calls for the same job: the first adds the id and
            // sends, the second returns without sending. The lock covers only this step; the send
            // runs outside it.
            lock (detailedErrorsShown)
                if (!detailedErrorsShown.Add(job.Id))
                    return;
            // The job's own account is attached, and the docflow's id and type are sent alongside
            // RequestId.
            Send(Event.Action.Show, Event.Label.DocflowNotReceivedDetails, job.Account, new Dictionary<string, VariableValue>
                {
                    {"RequestId", job.MetricsEventId},
                    {"DocflowId", job.DocflowId},
                    {"DocflowType", job.DocflowType}
                });
        }

        public void SubmitDocflowsListReceivedEvent(RequestDocflowsListJobBase job, ICollection<KELiteDocflow> docflows)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            if (docflows == null) throw new ArgumentNullException(nameof(docflows));
            // DCTypes joins the DC type of each entry of the job's ParametersCollection with
            // commas. For example, two entries of type Pfr give "Pfr,Pfr", and an empty collection
            // gives an empty string. Count is the size of the list that was read, zero when
            // nothing came. RequestType and IsAutomatic come from the job.
            Send(Event.Action.DocflowsListReceived, null, job.GetAccount(), new Dictionary<string, VariableValue>
                {
                    {"RequestId", job.MetricsEventId},
                    {"RequestType", job.RequestType.ToString()},
                    {"DCTypes", string.Join(",", job.ParametersCollection.Select(parameters => parameters.DCType.ToString()))},
                    {"Count", docflows.Count},
                    {"IsAutomatic", job.IsAutomatic}
                });
        }

        public void SubmitDocflowReceivedEvent(RequestKELiteDocflowJobBase job, bool received)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            // The flag picks the action: DocflowReceived for true, DocflowNotReceived for false.
            // There is no label, and the variables match those of the details event.
            Send(received ? Event.Action.DocflowReceived : Event.Action.DocflowNotReceived, null, job.Account, new Dictionary<string, VariableValue>
                {
                    {"RequestId", job.MetricsEventId},
                    {"DocflowId", job.DocflowId},
                    {"DocflowType", job.DocflowType}
                });
        }

        /// <summary>
        /// A click carries only the CurrentTab variable, with currentTab passed as it stands.
        /// </summary>
        private void SubmitClick(Event.Label button, string currentTab, IAccount account) =>
            Send(Event.Action.Click, button, account, new Dictionary<string, VariableValue> {{"CurrentTab", currentTab}});

        /// <summary>
        /// Builds and sends the event in one chain: topic, path from category, action and label,
        /// the account with its head organization, the variables. The label is nullable because the
        /// list and docflow events have none.
        /// </summary>
        private void Send(Event.Action action, Event.Label? label, IAccount account, IDictionary<string, VariableValue> variables) =>
            metricsSender.Event
                         .WithTopicKey(Topic.UserAction)
                         .WithEventPath(Event.Category.DocflowsReceiving, action, label)
                         .ForAccountWithHeadOrg(account)
                         .WithVariables(variables)
                         .Send();
    }

    /// <summary>What the user did in the window of the docflows that were not received.</summary>
    public interface IBadDCsMetricsSender
    {
        void SubmitShowBadDCInfosFormEvent();
        void SubmitClickRemoveButtonInBadDCInfosFormEvent(Guid eventId, int badDCsCount);
        void SubmitClickRetryButtonInBadDCInfosFormEvent(Guid eventId, int badDCsCount);
        void SubmitClickCopyButtonInBadDCInfosFormEvent(Guid eventId, int badDCsCount);
        void SubmitClickRetryButtonInDocumentViewEvent(Guid eventId);
    }

    /// <summary>
    /// Unlike RequestDocflowsMetricsSender, these events attach no account. The form's buttons send
    /// the request id together with the number of docflows they acted on.
    /// </summary>
    public class BadDCsMetricsSender : IBadDCsMetricsSender
    {
        private readonly IMetricsSender metricsSender;

        public BadDCsMetricsSender(IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        /// <summary>
        /// Showing the form sends only the event path, with null in place of variables.
        /// </summary>
        public void SubmitShowBadDCInfosFormEvent() => Send(Event.Action.Show, Event.Label.BadDCInfosForm, null);

        public void SubmitClickRemoveButtonInBadDCInfosFormEvent(Guid eventId, int badDCsCount) =>
            Send(Event.Action.Click, Event.Label.RemoveBadDCsButton, Variables(eventId, badDCsCount));

        public void SubmitClickRetryButtonInBadDCInfosFormEvent(Guid eventId, int badDCsCount) =>
            Send(Event.Action.Click, Event.Label.RetryBadDCsButton, Variables(eventId, badDCsCount));

        public void SubmitClickCopyButtonInBadDCInfosFormEvent(Guid eventId, int badDCsCount) =>
            Send(Event.Action.Click, Event.Label.CopyBadDCsButton, Variables(eventId, badDCsCount));

        /// <summary>
        /// A retry from a document's view sends RequestId without a Count.
        /// </summary>
        public void SubmitClickRetryButtonInDocumentViewEvent(Guid eventId) =>
            Send(Event.Action.Click, Event.Label.RetryUnreceivedDocumentButton, new Dictionary<string, VariableValue> {{"RequestId", eventId}});

        /// <summary>
        /// Puts eventId under RequestId and badDCsCount under Count.
        /// </summary>
        private static IDictionary<string, VariableValue> Variables(Guid eventId, int badDCsCount) =>
            new Dictionary<string, VariableValue> {{"RequestId", eventId}, {"Count", badDCsCount}};

        private void Send(Event.Action action, Event.Label label, IDictionary<string, VariableValue> variables) =>
            metricsSender.Event
                         .WithTopicKey(Topic.UserAction)
                         .WithEventPath(Event.Category.DocflowsReceiving, action, label)
                         .WithVariables(variables)
                         .Send();
    }
}
