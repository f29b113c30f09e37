/*
 * Connects the bad-DC store, the report sender core and a BadDCInfosForm that it creates with a
 * reference back to itself. The form's list is refreshed from IBadDCCore.GetSuitable when the
 * dialog opens, after removals, and whenever the assigned RootDataProvider raises DCsChanged while
 * the form is visible. Retry is handed straight to the report sender core together with the
 * metrics event id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public class BadDCInfosController
    {
        public BadDCInfosController([NotNull] IBadDCCore badDCCore,
                                    [NotNull] ReportSenderCore reportSenderCore,
                                    [NotNull] IBadDCInfoPresentationFactory badDCInfoPresentationFactory,
                                    [NotNull] IBadDCInformationProvider badDCInformationProvider,
                                    [NotNull] IBadDCsMetricsSender metricsSender)
        {
            this.badDCCore = badDCCore ?? throw new ArgumentNullException(nameof(badDCCore));
            this.reportSenderCore = reportSenderCore ?? throw new ArgumentNullException(nameof(reportSenderCore));
            // The form is created once per controller and holds a reference back to it.
            badDCInfosForm = new BadDCInfosForm(this, badDCInfoPresentationFactory, badDCInformationProvider, metricsSender);
        }

        public void ShowDialog([NotNull] Form owner)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            // Refreshed before showing, so the dialog opens with current data even though
            // DCsChanged is ignored while the form is hidden.
            UpdateListView();
            badDCInfosForm.ShowForm(owner);
        }

        public void Remove([NotNull] params BadDCInfo[] badDCInfos)
        {
            if (badDCInfos == null)
                throw new ArgumentNullException(nameof(badDCInfos));

            // Each DC is removed by Id one at a time, then the list is refreshed once for the
            // whole batch.
            foreach (var badDCInfo in badDCInfos)
                badDCCore.Remove(badDCInfo.Id);

            UpdateListView();
        }

        public void Retry(Guid metricsEventId, [NotNull] params BadDCInfo[] badDCInfos)
        {
            if (badDCInfos == null)
                throw new ArgumentNullException(nameof(badDCInfos));

            reportSenderCore.RetryRequestPackage(metricsEventId, badDCInfos);
        }

        public RootDataProvider RootDataProvider
        {
            set
            {
                // Setting the same provider again does nothing, which keeps the handler from being
                // subscribed twice. The old provider is unsubscribed before the swap, and
                // assigning null leaves nothing subscribed.
                if (rootDataProvider != value)
                {
                    lock (this)
                    {
                        if (rootDataProvider != value)
                        {
                            Unsubscribe();
                            rootDataProvider = value;
                            Subscribe();
                        }
                    }
                }
            }
        }

        private void Unsubscribe()
        {
            if (rootDataProvider == null)
                return;

            rootDataProvider.DCsChanged -= UpdateListView;
        }

        private void Subscribe()
        {
            if (rootDataProvider == null)
                return;

            rootDataProvider.DCsChanged += UpdateListView;
        }

        private void UpdateListView(IList<IDCViewDescriptor> descriptors, DCChangeInfo dcChangeInfo)
        {
            // Changes that arrive while the form is hidden are dropped; ShowDialog catches up by
            // refreshing when the form opens.
            if (!badDCInfosForm.Visible)
                return;

            UpdateListView();
        }

        private void UpdateListView()
        {
            var badDCInfos = badDCCore.GetSuitable();
            badDCInfosForm.UpdateListView(badDCInfos);
        }

        private readonly IBadDCCore badDCCore;
        private readonly ReportSenderCore reportSenderCore;
        private readonly BadDCInfosForm badDCInfosForm;
        private RootDataProvider rootDataProvider;
    }
}
