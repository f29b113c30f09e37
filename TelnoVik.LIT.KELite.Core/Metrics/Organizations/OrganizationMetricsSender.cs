// TelnoVik.LIT.KELite.Core.Metrics.Organizations: the metric events of the windows of accounts and organizations, sent to
// the reporting service. One event id ties together the events of one attempt (a window shown, its buttons, the result).
using System;
using System.Collections.Generic;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.KELite.Core.Metrics.Organizations
{
    /// <summary>
    /// All events take the event id of the attempt. The organization-bearing ones also name the
    /// organization, whose account is attached. The warrant links take the account and an
    /// organization id that is looked up among the account's FnsOrganizations.
    /// </summary>
    public interface IOrganizationMetricsSender
    {
        void SubmitClickAddNewOrgEvent(Guid eventId);
        void SubmitShownAddOrgWindow(Guid eventId);
        void SubmitClickButtonAddEvent(Guid eventId);
        void SubmitClickButtonCloseEvent(Guid eventId);
        void SubmitOrganizationAddedEvent(IOrganization organization, Guid eventId);
        void SubmitOrganizationChangedEvent(IOrganization organization, Guid eventId);
        void SubmitDoubleClickOnOrgByUsersAndOrganizationWindowEvent(IOrganization organization, Guid eventId);
        void SubmitClickChangeOrgByUsersAndOrganizationWindowEvent(IOrganization organization, Guid eventId);
        void SubmitClickLinkEditWarrantForOrgCertificate(Guid eventId, Guid organizationId, IAccount account);
        void SubmitClickLinkEditWarrantForPersonCertificate(Guid eventId, Guid organizationId, IAccount account);
    }
}

namespace TelnoVik.LIT.KELite.Core.Metrics.Organizations
{
    /// <summary>The events are about the organization's account (the program's own when there is none), with the event id and the organization.</summary>
    public class OrganizationMetricsSender : IOrganizationMetricsSender
    {
        private readonly IMetricsSender metricsSender;

        public OrganizationMetricsSender(IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        /// <summary>
        /// This click and the add window's show, add and close events pass neither organization nor
        /// account, so they carry only EventId.
        /// </summary>
        public void SubmitClickAddNewOrgEvent(Guid eventId) =>
            Send(Event.Category.UsersAndOrganizationsWindow, Event.Action.Click, Event.Label.AddNewOrgButton, eventId, null, null);

        public void SubmitShownAddOrgWindow(Guid eventId) => Send(Event.Category.AddOrganizationWindow, Event.Action.Show, null, eventId, null, null);

        public void SubmitClickButtonAddEvent(Guid eventId) => Send(Event.Category.AddOrganizationWindow, Event.Action.Click, Event.Label.AddButton, eventId, null, null);

        public void SubmitClickButtonCloseEvent(Guid eventId) => Send(Event.Category.AddOrganizationWindow, Event.Action.Click, Event.Label.CloseButton, eventId, null, null);

        /// <summary>
        /// The account is taken from the organization itself. A null organization gives a null
        /// account and no organization variables, and no exception.
        /// </summary>
        public void SubmitOrganizationAddedEvent(IOrganization organization, Guid eventId) =>
            Send(Event.Category.AddOrganizationWindow, Event.Action.Addition, null, eventId, organization, organization?.GetAccount());

        public void SubmitOrganizationChangedEvent(IOrganization organization, Guid eventId) =>
            Send(Event.Category.EditOrganizationWindow, Event.Action.Change, null, eventId, organization, organization?.GetAccount());

        public void SubmitDoubleClickOnOrgByUsersAndOrganizationWindowEvent(IOrganization organization, Guid eventId) =>
            Send(Event.Category.UsersAndOrganizationsWindow, Event.Action.DoubleClick, null, eventId, organization, organization?.GetAccount());

        public void SubmitClickChangeOrgByUsersAndOrganizationWindowEvent(IOrganization organization, Guid eventId) =>
            Send(Event.Category.UsersAndOrganizationsWindow, Event.Action.Click, Event.Label.ChangeOrgButton, eventId, organization, organization?.GetAccount());

        /// <summary>
        /// The organization is found by id among the account's FNS organizations. A null account
        /// leaves both organization and account null. When Find gives null, the event carries only
        /// EventId but still names the account.
        /// </summary>
        public void SubmitClickLinkEditWarrantForOrgCertificate(Guid eventId, Guid organizationId, IAccount account) =>
            Send(Event.Category.EditOrganizationWindow, Event.Action.Click, Event.Label.EditWarrantForOrgCertificateLink, eventId, account?.FnsOrganizations.Find(organizationId), account);

        public void SubmitClickLinkEditWarrantForPersonCertificate(Guid eventId, Guid organizationId, IAccount account) =>
            Send(Event.Category.EditOrganizationWindow, Event.Action.Click, Event.Label.EditWarrantForPersonCertificateLink, eventId, account?.FnsOrganizations.Find(organizationId), account);

        private void Send(Event.Category category, Event.Action action, Event.Label? label, Guid eventId, IOrganization organization, IAccount account)
        {
            // EventId is always sent, as the id's string form.
            var variables = new Dictionary<string, VariableValue> {{"EventId", eventId.ToString()}};
            // OrganizationId and the organization's INN/KPP, both as strings, are added only when
            // an organization was found or passed.
            if (organization != null)
            {
                variables["OrganizationId"] = organization.OrganizationId.ToString();
                variables["OrganizationInnKpp"] = organization.GetInnKpp().ToString();
            }
            // These events go under the about-organization topic, not the user-action one of the
            // receiving senders.
            metricsSender.Event.WithTopicKey(Topic.AboutOrg).WithEventPath(category, action, label).WithVariables(variables).ForAccountWithHeadOrg(account).Send();
        }
    }
}
