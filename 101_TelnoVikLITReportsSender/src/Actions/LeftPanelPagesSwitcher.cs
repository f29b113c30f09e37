/*
 * Makes a given set of documents the active selection across the left panel and the rest of the
 * application. Callers either pass IDC objects with their DCType, which are wrapped into view
 * descriptors before the matching panel is selected, or pass descriptors directly. Descriptors go
 * first to the organization filter, then to the left panel and the status filter, and are finally
 * announced on the notification bus as ids.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.UiCommands;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.OrganizationFilter;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class LeftPanelPagesSwitcher
    {
        [NotNull]
        private readonly LeftPanelControl leftPanelControl;
        [NotNull]
        private readonly INotificationBus notificationBus;
        private readonly OrganizationFilterDataProvider organizationFilterDataProvider;

        public LeftPanelPagesSwitcher([NotNull] LeftPanelControl leftPanelControl, [NotNull] INotificationBus notificationBus,
                                      [NotNull] OrganizationFilterDataProvider organizationFilterDataProvider)
        {
            this.leftPanelControl = leftPanelControl;
            this.notificationBus = notificationBus;
            this.organizationFilterDataProvider = organizationFilterDataProvider;
        }

        /// <summary>
        /// The selection is applied through the descriptor overload before the panel for dcType is
        /// selected.
        /// </summary>
        public void SelectActiveDCs(DCType dcType, IList<IDC> dcs)
        {
            SelectActiveDCs(DCViewDescriptorFactory.CreateList(dcs));
            leftPanelControl.SelectPanel(dcType);
        }

        public void SelectActiveDCs(IList<IDCViewDescriptor> dcs)
        {
            organizationFilterDataProvider.MatchFilter(dcs);
            // After the panel switches to these documents, the status filter on the next line is
            // matched only when the panel's current data provider is a StatusFilterDataProvider;
            // otherwise that step is skipped.
            leftPanelControl.SwitchOnActiveDCs(dcs);
            (leftPanelControl.CurrentDataProvider as StatusFilterDataProvider)?.MatchFilter(dcs);
            // The bus event carries only the ids of the descriptors, so listeners get ids rather
            // than the descriptor objects.
            notificationBus.Notify(new SelectDCsCommandEvent(dcs.ToIds()));
        }
    }
}
