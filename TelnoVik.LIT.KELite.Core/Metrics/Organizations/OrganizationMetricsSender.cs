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
