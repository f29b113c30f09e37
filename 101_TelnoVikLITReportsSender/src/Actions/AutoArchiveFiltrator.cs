/*
 * Chooses which document circulations to auto-archive, per DC type, and returns them in a
 * DCListDescriptor keyed by type. Only types whose presentation has ArchivationEnabled are
 * included. A type is processed only when its count of auto-archivable descriptors reaches
 * ThresholdCount. Within it, a descriptor is chosen if it is not archived, was sent more than
 * ThresholdDays ago, and, when DoArchiveOnlyRead is set, has been read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class AutoArchiveFiltrator
    {
        private readonly IDCPresentationFactory dcPresentationFactory;

        public AutoArchiveFiltrator([NotNull] IDCPresentationFactory dcPresentationFactory)
        {
            if(dcPresentationFactory == null)
                throw new ArgumentNullException("dcPresentationFactory");
            this.dcPresentationFactory = dcPresentationFactory;
        }

        /// <summary>
        /// Every archivable type gets an entry, which may be an empty list.
        /// </summary>
        public IDCListDescriptor FilterDCsToBeArchived(IList<IDCViewDescriptor> dcs, [NotNull] AutoArchiveSettings autoArchiveSettings)
        {
            if(autoArchiveSettings == null)
                throw new ArgumentNullException("autoArchiveSettings");
            return new DCListDescriptor(
                GetDCTypes(dcPresentationFactory).ToDictionary(dcType => dcType, dcType => FilterDCsToBeArchived(dcs, dcType, autoArchiveSettings)),
                dcPresentationFactory);
        }

        private static IEnumerable<DCType> GetDCTypes(IDCPresentationFactory dcPresentationFactory)
        {
            return dcPresentationFactory
                .GetAll()
                .Where(presentation => presentation.ArchivationEnabled)
                .Select(presentation => presentation.DCType);
        }

        private static IList<IDCViewDescriptor> FilterDCsToBeArchived(IList<IDCViewDescriptor> dcs, DCType dcType, [NotNull] AutoArchiveSettings autoArchiveSettings)
        {
            var dcsToBeArchived = new List<IDCViewDescriptor>();
            var autoArchivableDCs = dcs.Where(dc => dc.IsAutoArchivable && dc.DCType == dcType).ToList();

            var settingsItem = autoArchiveSettings.GetItem(dcType);
            // The count includes archived and unread descriptors; for example, with ThresholdCount
            // 10 and 9 auto-archivable letters, none is archived however old.
            if(autoArchivableDCs.Count < settingsItem.ThresholdCount) return new List<IDCViewDescriptor>();
            foreach(var dc in autoArchivableDCs)
            {
                if(dc == null) continue;
                var difference = DateTime.Now - CalcDCFirstTime(dc);
                // The comparison is strict: with ThresholdDays 30, a DC sent 31 days ago
                // qualifies.
                if(difference > Days(settingsItem.ThresholdDays) && !dc.IsArchived)
                {
                    if(!autoArchiveSettings.DoArchiveOnlyRead || (autoArchiveSettings.DoArchiveOnlyRead && dc.IsRead)) dcsToBeArchived.Add(dc);
                }
            }
            return dcsToBeArchived;
        }

        private static TimeSpan Days(int count)
        {
            return new TimeSpan(count, 0, 0, 0);
        }

        /// <summary>
        /// A null SendTime gives now, so an unsent DC has an age of about zero and does not pass a
        /// non-negative threshold. SendTime is converted to local time to match DateTime.Now.
        /// </summary>
        private static DateTime CalcDCFirstTime(IDCViewDescriptor dc)
        {
            return dc.SendTime == null ? DateTime.Now : dc.SendTime.Value.ToLocalTime();
        }
    }
}
