/*
 * Holds the documents found by one search and keeps them up to date while the search view is
 * shown. Find clears the results, asks ReportSenderCore for up to MaxSearchResults document ids,
 * loads their descriptors in a short-lived session, drops those IsAccepted rejects and stores the
 * rest by Id through Rebuild. After that, changes from the parent provider and from the
 * notification events can only refresh or remove documents already in the results; they never add
 * new ones. ReportSenderCore has to be assigned before Find, GetAllAccounts or
 * GetDistinctValuesFor is called, because its getter throws while it is null.
 */
using System.Linq;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public class SearchDataProvider : TelnoVik.LIT.ReportsSender.Data.DCDataProvider,
        TelnoVik.LIT.KELite.Tools.EventsNotifier.IEventSubscriber<TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.DCRemovedEvent>,
        TelnoVik.LIT.KELite.Tools.EventsNotifier.IEventSubscriber<TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.DCsIsReadUpdatedEvent>
    {
        #region fields
        
        /// <summary>
        /// Current search results keyed by document Id; Rebuild replaces the whole set and
        /// UpdateDCs only overwrites keys that already exist.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Guid, TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> dcs = new System.Collections.Generic.Dictionary<System.Guid, TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor>();
		private readonly TelnoVik.LIT.ReportsSender.Presentation.IDCPresentation presentation;
		/// <summary>
		/// Left null by the constructor; it is set through the ReportSenderCore property.
		/// </summary>
		private TelnoVik.LIT.ReportsSender.Data.ReportSenderCore reportSenderCore;
		private readonly TelnoVik.LIT.ReportsSender.Settings.CommonSettings.IReportsSenderSettingsProvider settingsProvider;
        private readonly TelnoVik.LIT.KELite.Core.Service.Container.ISessionContainerFactory sessionContainerFactory;

        #endregion

        #region constructors

		public SearchDataProvider(
            [JetBrains.Annotations.NotNull] TelnoVik.LIT.KELite.Tools.ISynchronizationContext uiContext,
			TelnoVik.LIT.ReportsSender.Presentation.IDCPresentation presentation,
			TelnoVik.LIT.ReportsSender.Settings.CommonSettings.IReportsSenderSettingsProvider reportsSenderSettingsProvider,
            TelnoVik.LIT.KELite.Core.Service.Container.ISessionContainerFactory sessionContainerFactory)
            : base(uiContext)
        {
            this.presentation = presentation;
            this.settingsProvider = reportsSenderSettingsProvider;
            this.sessionContainerFactory = sessionContainerFactory;
        }

        #endregion

        #region implements: EventsNotifier.IEventSubscriber<DCRemovedEvent>

        void TelnoVik.LIT.KELite.Tools.EventsNotifier.IEventSubscriber<TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.DCRemovedEvent>.OnEvent(TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.DCRemovedEvent anEvent)
        {
            // The event is cast to SingleDCEvent to get at the document, so a DCRemovedEvent that
            // is not a SingleDCEvent throws InvalidCastException.
            System.Guid dcId = ((TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.SingleDCEvent)anEvent).DC.Id;
            // The document is only dropped from the dictionary; no change notification is raised
            // here.
            if (dcs.ContainsKey(dcId))
                dcs.Remove(dcId);
        }

        void TelnoVik.LIT.KELite.Tools.EventsNotifier.IEventSubscriber<TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.DCsIsReadUpdatedEvent>.OnEvent(TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.DCsIsReadUpdatedEvent anEvent)
        {
            System.Collections.Generic.IEnumerable<TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.EventDCDescriptor> dcEvents = anEvent.EventDCDescriptors;
            System.Collections.Generic.List<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> binDCs = new System.Collections.Generic.List<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor>();
            // Only descriptors flagged IsArchived are applied, and of those only the ones already
            // in the results.
            foreach (TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC.EventDCDescriptor dcEvent in dcEvents.Where(dcEvent => dcEvent.IsArchived))
            {
                TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor dc;
                if (dcs.TryGetValue(dcEvent.DCId, out dc) && dc != null)
                {
                    // The stored descriptor is changed in place, so the object readers already
                    // hold also shows the new IsRead value.
                    dc.IsRead = dcEvent.IsRead;
                    binDCs.Add(dc);
                }
            }
            // Called even when binDCs is empty. Example: three descriptors arrive, two archived,
            // one of which is in dcs, so FireChanged receives a list of one with IsReadChanged.
            this.UpdateDCs(binDCs, TelnoVik.LIT.KELite.Core.Service.Notification.DCChangeInfo.IsReadChanged);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Сервис для работы с документами
        /// </summary>
		public TelnoVik.LIT.ReportsSender.Data.ReportSenderCore ReportSenderCore
		{
			// Reading is private so that every internal use goes through the null check.
			private get
			{
				CheckReportSenderCoreIsAssigned();
				return reportSenderCore;
			}
			set { reportSenderCore = value; }
		}

        /// <summary>
        /// Указывает, выполнен ли поиск
        /// </summary>
        public bool SearchingExecuted { get; private set; }

        #endregion

        #region public methods

        /// <summary>
        /// Joins the values of all given fields into one list without duplicates. Example: field A
        /// yields "1","2" and field B yields "2","3", giving three strings. The HashSet decides the
        /// order, so callers should not count on any particular order.
        /// </summary>
        public System.Collections.Generic.IList<string> GetDistinctValuesFor(System.Collections.Generic.IEnumerable<TelnoVik.LIT.KELite.Core.Service.NHibernateTools.Field> fields)
        {
            System.Collections.Generic.HashSet<string> distinctSet = new System.Collections.Generic.HashSet<string>();
            // The method group GetDistinctValuesFor resolves to the private overload that takes a
            // single Field.
            foreach (string distinctElement in fields.Select(GetDistinctValuesFor).SelectMany(fieldValues => fieldValues))
                distinctSet.Add(distinctElement);

            return distinctSet.ToList();
        }

        /// <summary>
        /// Поиск документов, сгенерированных по корректному dbExpression-условию
        /// </summary>
        /// <param name="dbExpression">корректное dbExpression-условие поиска</param>
        public void Find(TelnoVik.LIT.KELite.Core.Service.NHibernateTools.DbExpression dbExpression)
        {
            // The results are reset and listeners are told about an empty set before the query
            // runs. If FindDCs throws, the list stays empty and SearchingExecuted stays false.
            SearchingExecuted = false;
            Rebuild(new TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor[0]);
			int maxSearchResults = settingsProvider.Settings.MaxSearchResults;
			// maxSearchResults caps the number of ids, and the IsAccepted filter below can make
			// the final list even shorter.
			System.Collections.Generic.IList<System.Guid> dcIds = ReportSenderCore.FindDCs(presentation.DCType, maxSearchResults, dbExpression);
            SearchingExecuted = true;
            System.Collections.Generic.List<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> filteredDCs = GetDescriptors(dcIds)
                                                    .Where(IsAccepted)
                                                    .ToList();
            this.Rebuild(filteredDCs);
        }

        /// <summary>
        /// Возвращает список учетных записей данного пользователя
        /// </summary>
        /// <returns>Список учетных записей данного пользователя</returns>
        public System.Collections.Generic.IEnumerable<TelnoVik.LIT.KELite.Core.Data.IAccount> GetAllAccounts()
        {
            return ReportSenderCore.GetAllAccounts();
        }

        /// <summary>
        /// Возвращает набор документов
        /// </summary>
        /// <returns>Набор документов</returns>
        public override System.Collections.Generic.IList<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> GetDCDescriptors()
        {
            return dcs.Values.ToList();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reads one field across all rows, because DbExpression.True is the condition. Null values
        /// are dropped and the rest are turned into strings with ToString.
        /// </summary>
        private System.Collections.Generic.IList<string> GetDistinctValuesFor(TelnoVik.LIT.KELite.Core.Service.NHibernateTools.Field field)
        {
            return ReportSenderCore.Select<object>(new[] { field }, field.TableType, TelnoVik.LIT.KELite.Core.Service.NHibernateTools.DbExpression.True, true)
                        .NotNulls()
                        .Select(item => item.ToString())
                        .ToList();
        }

        private System.Collections.Generic.IList<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> GetDescriptors(System.Collections.Generic.IList<System.Guid> dcIds)
        {
            TelnoVik.LIT.KELite.Core.ViewDescriptors.IDescriptorsFactory factory = presentation.GetFactory();
            // An empty id list returns at once without opening a session.
            if (dcIds.IsEmpty())
                return new TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor[0];

            // The session container is disposed when SelectAll returns, so the descriptors are
            // loaded entirely inside it.
            using (TelnoVik.LIT.KELite.Core.Service.Container.ISessionContainer session = sessionContainerFactory.GetSessionContainer())
            {
                TelnoVik.LIT.KELite.Core.Service.NH.INHibernateService nhibernateService = session.Get<TelnoVik.LIT.KELite.Core.Service.NH.INHibernateService>();
                return factory.SelectAll(nhibernateService, dcIds, null);
            }
        }

        /// <summary>
        /// Обраюотка события на обновление документов
        /// </summary>
        /// <param name="updatedDCs">Список измененных документов</param>
        /// <param name="dcChangeInfo">Информация об изменениях в документах</param>
        private void UpdateDCs(System.Collections.Generic.IEnumerable<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> updatedDCs, TelnoVik.LIT.KELite.Core.Service.Notification.DCChangeInfo dcChangeInfo)
        {
            // Documents missing from the current results are ignored, so parent additions or
            // changes never widen the search results.
            System.Collections.Generic.List<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> actualDCs = updatedDCs
                                                    .Where(dc => dcs.ContainsKey(dc.Id))
                                                    .ToList();
            // Each kept entry is replaced with the incoming descriptor object for the same Id.
            actualDCs.ForEach(dc => { dcs[dc.Id] = dc; });
            this.FireChanged(actualDCs, dcChangeInfo);
        }

        private void CheckReportSenderCoreIsAssigned()
        {
            if (reportSenderCore == null) throw new TelnoVik.LIT.KELite.Tools.Exceptions.FieldIsNullException("reportSenderCore");
        }

        /// <summary>
        /// When Ids repeat, the dictionary keeps the last descriptor, but FireRebuilded still gets
        /// the full list as passed in.
        /// </summary>
        private void Rebuild(System.Collections.Generic.IList<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> newDCs)
        {
            dcs.Clear();
            newDCs.ForEach(dc => { dcs[dc.Id] = dc; });
            this.FireRebuilded(newDCs);
        }

        #endregion

        #region overrides: DataProviderBase

        /// <summary>
        /// Обработка события добавления документов
        /// </summary>
        /// <param name="addedDCs">Добавленные документы</param>
        protected override void OnParentDataProviderDCsAdded(System.Collections.Generic.IList<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> addedDCs)
        {
            // Added documents go through UpdateDCs, so only those whose Id is already in the
            // results are reported.
            this.UpdateDCs(addedDCs, TelnoVik.LIT.KELite.Core.Service.Notification.DCChangeInfo.All);
        }

        /// <summary>
        /// Обработка события обновления документов
        /// </summary>
        /// <param name="changedDCs">Измененные документы</param>
        /// <param name="dcChangeInfo">Данные об изменении документа</param>
        protected override void OnParentDataProviderDCsChanged(System.Collections.Generic.IList<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> changedDCs, TelnoVik.LIT.KELite.Core.Service.Notification.DCChangeInfo dcChangeInfo)
        {
            this.UpdateDCs(changedDCs, dcChangeInfo);
        }

        /// <summary>
        /// Обработка события удаления документов
        /// </summary>
        /// <param name="removedDCs">Удаленные документы</param>
        protected override void OnParentDataProviderDCsRemoved(System.Collections.Generic.IList<TelnoVik.LIT.KELite.Core.ViewDescriptors.IDCViewDescriptor> removedDCs)
        {
            // Listeners are notified, but the removed documents are not taken out of dcs here.
            this.FireChanged(removedDCs, TelnoVik.LIT.KELite.Core.Service.Notification.DCChangeInfo.All);
        }

        #endregion

        #region overrides: DCDataProvider

        /// <summary>
        /// Метод, который вызывается при активации презентации документа
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            // This parameterless Rebuild is not the private list overload defined above.
            Rebuild();
        }

        #endregion

    }
}
