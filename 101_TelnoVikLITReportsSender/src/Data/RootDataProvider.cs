using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.InformationAttributes;
using TelnoVik.LIT.ReportsSender.Data.DataProviderFilters;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Data
{
    /// <summary>
    /// The top of the chain of the lists' providers: the active (not archived) docflows of the core's storage that the
    /// operator's filter lets through. What the core tells of the docflows reaches it through the storage; what the
    /// program changes itself it is told through AddOrUpdate.
    /// </summary>
    [InstanceIsThreadSafe]
    public class RootDataProvider : DCDataProvider
    {
        public RootDataProvider([NotNull] IDCsStorage dcsStorage, [NotNull] ArchiveHolder archiveHolder, [NotNull] ISynchronizationContext uiContext)
            : base(uiContext)
        {
            this.dcsStorage = dcsStorage ?? throw new ArgumentNullException(nameof(dcsStorage));
            this.archiveHolder = archiveHolder ?? throw new ArgumentNullException(nameof(archiveHolder));
            archiveHolder.ArchiveChanged += counts => ArchiveChanged(counts);
            dcsStorage.DCsAdded += dcs => FireAccepted(dcs, FireAdded);
            dcsStorage.DCsRemoved += dcs => FireDCsRemoved(dcs);
            dcsStorage.DCsChanged += Changed;
        }

        /// <summary>The number of archived docflows of each kind, told on the UI context.</summary>
        public event Action<Dictionary<DCType, long>> ArchiveChanged = delegate { };

        public override IDCDataProviderFilter DataFilter => dataFilter;

        public override IList<IDCViewDescriptor> GetDCDescriptors()
        {
            return dcsStorage.GetAll().Where(IsAccepted).ToList();
        }

        public override bool IsAccepted(IDCViewDescriptor dc)
        {
            return !dc.IsArchived && base.IsAccepted(dc);
        }

        /// <summary>Whether the docflow with the id is held and shown.</summary>
        public bool IsAccepted(Guid dcId)
        {
            var dc = dcsStorage.Find(dcId);
            return dc != null && IsAccepted(dc);
        }

        public void AddOrUpdate([NotNull] IDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            AddOrUpdate(DCViewDescriptorFactory.Create(dc));
        }

        public void AddOrUpdate([NotNull] IDCViewDescriptor descriptor)
        {
            AddOrUpdate(new[] {descriptor});
        }

        /// <summary>Holds the descriptors and tells of them: added, changed, or removed when they are no longer shown (archived).</summary>
        public void AddOrUpdate([NotNull] IEnumerable<IDCViewDescriptor> descriptors)
        {
            var all = descriptors.ToList();
            var added = dcsStorage.AddOrUpdate(all);
            FireAccepted(added, FireAdded);
            Changed(all.Except(added).ToList(), DCChangeInfo.All);
        }

        /// <summary>
        /// Reads anew, in the session of the service, the active docflows of every kind the program presents, with the
        /// operator's filter of the factory (none without one), and the archive's counts.
        /// </summary>
        public void ReloadActiveDCs([NotNull] INHibernateService nHibernateService, [NotNull] IDCPresentationFactory presentationFactory,
                                    [CanBeNull] IDCDataProviderFilterFactory dataProviderFilterFactory = null)
        {
            dataFilter = dataProviderFilterFactory?.GetDataFilter();
            var active = DbExpression.FieldExpression(DC.IsArchivedField, SqlOperator.Equal, false);
            var descriptors = presentationFactory.GetAll()
                                                 .SelectMany(presentation => presentation.GetFactory().SelectAll(nHibernateService, null, active))
                                                 .ToList();
            dcsStorage.Reset(descriptors);
            archiveHolder.UpdateTotalCount();
            Rebuild();
        }

        private void Changed(IList<IDCViewDescriptor> dcs, DCChangeInfo changeInfo)
        {
            var shown = dcs.Where(IsAccepted).ToList();
            var hidden = dcs.Where(dc => !IsAccepted(dc)).ToList();
            if (shown.Count > 0)
                FireChanged(shown, changeInfo);
            if (hidden.Count > 0)
                FireDCsRemoved(hidden);
        }

        private void FireAccepted(IEnumerable<IDCViewDescriptor> dcs, Action<IList<IDCViewDescriptor>> fire)
        {
            var accepted = dcs.Where(IsAccepted).ToList();
            if (accepted.Count > 0)
                fire(accepted);
        }

        private readonly IDCsStorage dcsStorage;
        private readonly ArchiveHolder archiveHolder;
        [CanBeNull] private volatile IDCDataProviderFilter dataFilter;
    }
}
