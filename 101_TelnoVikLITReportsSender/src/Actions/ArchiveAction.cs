/*
 * Toolbar action that moves the selected document circulations into or out of the archive. Every
 * query on it (icon, caption, tooltip, enabled flag and execution) reads the selection again and
 * passes it to GetCurrentState, which picks a mode (Archive or Dearchive) and says whether it may
 * run. ArchiveHelper, built here from the core and the left-panel switcher, does the actual moves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class ArchiveAction : MainFormAction
    {
        public ArchiveAction(
            ReportSenderCore reportSenderCore,
            DCListDataProvider dcListDataProvider,
            LeftPanelPagesSwitcher leftPanelPagesSwitcher,
            int toArchiveImageIndex,
            int fromArchiveImageIndex,
            LeftPanelControl leftPanelControl,
            [NotNull] IDCPresentationFactory presentationFactory,
            DCType dcType, IEmbargoDetector embargoDetector)
            : base(toArchiveText, toolTipToArchive, false, embargoDetector, dcType)
        {
            this.dcListDataProvider = dcListDataProvider;
            this.toArchiveImageIndex = toArchiveImageIndex;
            this.fromArchiveImageIndex = fromArchiveImageIndex;
            this.leftPanelControl = leftPanelControl;
            this.presentationFactory = presentationFactory;
            archiveHelper = new ArchiveHelper(reportSenderCore, leftPanelPagesSwitcher);
        }

        public override int ImageIndex
        {
            // The data provider is queried again on every read, so the icon follows the current
            // selection. A disabled state still gives an icon that matches its mode.
            get { return (GetCurrentState(dcListDataProvider.GetDCDescriptors()).Mode == ArchiveActionMode.Archive) ? toArchiveImageIndex : fromArchiveImageIndex; }
        }

        protected override string GetText(IList<IDCViewDescriptor> dcs)
        {
            return (GetCurrentState(dcs).Mode == ArchiveActionMode.Archive) ? toArchiveText : fromArchiveText;
        }

        protected override void ExecuteInternal()
        {
            // State is worked out again here instead of taken from the last UI update, so if the
            // current selection no longer allows the action, it does nothing.
            var dcs = dcListDataProvider.GetDCDescriptors();
            var state = GetCurrentState(dcs);
            if (!state.Enabled)
                return;

            if (state.Mode == ArchiveActionMode.Archive)
                archiveHelper.MoveToArchive(dcs, true);
            else if (state.Mode == ArchiveActionMode.Dearchive)
                archiveHelper.MoveFromArchive(dcs);
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            return GetCurrentState(dcs).Enabled;
        }

        protected override string GetToolTipText(IList<IDCViewDescriptor> dcs)
        {
            return (GetCurrentState(dcs).Mode == ArchiveActionMode.Archive) ? toolTipToArchive : toolTipFromArchive;
        }

        /// <summary>
        /// The checks run in this order: empty selection, archiving switched off for the selected
        /// panel's type, a mix of archived and active items, and active items none of which can be
        /// archived. Example: three items, two archived and one not, fail the uniformity check and
        /// give a disabled state whose mode comes from GetDisabledMode.
        /// </summary>
        private ArchiveActionState GetCurrentState(IList<IDCViewDescriptor> dcs)
        {
            if (dcs.Count > 0)
            {
                // The type comes from the left panel's current selection, not from the dcType
                // given to the constructor.
                DCType dcType = leftPanelControl.SelectedPanelDCType;

                if(!presentationFactory.Get(dcType).ArchivationEnabled)
                    return new ArchiveActionState(ArchiveActionMode.Archive, false);

                // The first item sets the reference state, and the next check requires every item
                // to match it.
                var isArchived = dcs[0].IsArchived;
                if (!dcs.All(descriptor => descriptor.IsArchived == isArchived))
                    return new ArchiveActionState(GetDisabledMode(), false);
                if (!isArchived && dcs.All(delegate(IDCViewDescriptor dc)
                                              {
                                                  return !dc.IsArchivable;
                                              }))
                    return new ArchiveActionState(ArchiveActionMode.Archive, false);
                // Example: two archived items give an enabled Dearchive. Two active items, at
                // least one archivable, give an enabled Archive.
                return new ArchiveActionState(isArchived ? ArchiveActionMode.Dearchive : ArchiveActionMode.Archive, true);
            }
            return new ArchiveActionState(GetDisabledMode(), false);
        }

        /// <summary>
        /// With the search panel selected, a disabled button shows the restore caption and icon.
        /// Anywhere else it shows the archive ones.
        /// </summary>
        private ArchiveActionMode GetDisabledMode()
        {
            if (leftPanelControl.IsSearchPanelSelected)
                return ArchiveActionMode.Dearchive;
            return ArchiveActionMode.Archive;
        }
        
        private const string toArchiveText = "Архивировать";
        private const string fromArchiveText = "Восстановить";
        private const string toolTipFromArchive = "Перемещение выделенных элементов из Архива";
        private const string toolTipToArchive = "Перемещение выделенных элементов в Архив";
        private readonly DCListDataProvider dcListDataProvider;
        private readonly ArchiveHelper archiveHelper;
        private readonly int toArchiveImageIndex;
        private readonly int fromArchiveImageIndex;
        private readonly LeftPanelControl leftPanelControl;
        private readonly IDCPresentationFactory presentationFactory;

        /// <summary>
        /// Pairs the chosen mode with whether the action may run. Disabled states still carry a
        /// mode, so the caption and icon stay defined.
        /// </summary>
        private struct ArchiveActionState
        {
            public readonly ArchiveActionMode Mode;
            public readonly bool Enabled;

            public ArchiveActionState(ArchiveActionMode mode, bool enabled)
            {
                Mode = mode;
                Enabled = enabled;
            }
        }

        private enum ArchiveActionMode
        {
            Archive,
            Dearchive
        }
    }
}
