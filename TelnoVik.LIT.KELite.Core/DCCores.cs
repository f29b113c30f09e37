// TelnoVik.LIT.KELite.Core: the cores of the docflows: what every kind of docflow does (its own core, one a kind), what
// is done to docflows of any kind (archive, read marks, removal), and the accounts.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>The core of one kind of docflow; the core finds it by the kind.</summary>
    public interface IDCCore
    {
        DCType DCType { get; }

        /// <summary>Whether the docflow can be sent now (with errors of its check, when ignoreCheckErrors is set).</summary>
        bool CanSend(IDC dc, bool ignoreCheckErrors);
    }

    /// <summary>Docflows of any kind.</summary>
    public interface IDCCommonCore
    {
        /// <summary>The docflow with the id; null when there is none.</summary>
        IDC FindDC(Guid dcId);
        /// <summary>The docflow with the id; throws when there is none.</summary>
        IDC GetDC(Guid dcId);
        /// <summary>The docflows of the ids that there are.</summary>
        IList<DC> FindDCs(IEnumerable<Guid> dcIds);
        void MoveToArchive(IEnumerable<Guid> dcIds);
        void MoveFromArchive(IEnumerable<Guid> dcIds);
        void ChangeReadState(bool isRead, IEnumerable<Guid> dcIds);
        /// <summary>Deletes the docflow with its documents.</summary>
        void RemoveDC(IDC dc);
    }

    /// <summary>
    /// Each change is written in a committed session container, and the bus then tells the windows about it (what
    /// changed, with the marks as they are now).
    /// </summary>
    public class DCCommonCore : IDCCommonCore
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly INotificationBus notificationBus;

        public DCCommonCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
        }

        public IDC FindDC(Guid dcId)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().Get<DC>(dcId).Loaded();
        }

        public IDC GetDC(Guid dcId) => FindDC(dcId) ?? throw new ArgumentException($"Документооборот {dcId} не найден в базе данных", nameof(dcId));

        public IList<DC> FindDCs(IEnumerable<Guid> dcIds)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                return dcIds.Select(id => nHibernateService.Get<DC>(id).Loaded()).Where(dc => dc != null).ToList();
            }
        }

        public void MoveToArchive(IEnumerable<Guid> dcIds) => notificationBus.Notify(new DCsIsArchivedUpdatedEvent(Change(dcIds, dc => dc.IsArchived = true)));

        public void MoveFromArchive(IEnumerable<Guid> dcIds) => notificationBus.Notify(new DCsIsArchivedUpdatedEvent(Change(dcIds, dc => dc.IsArchived = false)));

        public void ChangeReadState(bool isRead, IEnumerable<Guid> dcIds) => notificationBus.Notify(new DCsIsReadUpdatedEvent(Change(dcIds, dc => dc.IsRead = isRead)));

        public void RemoveDC(IDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var stored = nHibernateService.Get<DC>(dc.Id);
                if (stored != null)
                    nHibernateService.Delete(stored);
            }
            notificationBus.Notify(new DCRemovedEvent(dc));
        }

        private List<EventDCDescriptor> Change(IEnumerable<Guid> dcIds, Action<DC> change)
        {
            var changed = new List<EventDCDescriptor>();
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                foreach (var dc in dcIds.Distinct().Select(id => nHibernateService.Get<DC>(id)).Where(dc => dc != null))
                {
                    change(dc);
                    nHibernateService.SaveOrUpdate(dc);
                    changed.Add(new EventDCDescriptor(dc));
                }
            }
            return changed;
        }
    }

    /// <summary>The accounts of the program.</summary>
    public interface IAccountCore
    {
        /// <summary>The accounts with a head organization that are not switched off.</summary>
        IAccount[] GetActiveAccounts();
        /// <summary>The accounts with a head organization.</summary>
        IAccount[] GetAllAccounts();
    }

    public class AccountCore : IAccountCore
    {
        private readonly IAccountUtility accountUtility;

        public AccountCore(IAccountUtility accountUtility)
        {
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
        }

        public IAccount[] GetActiveAccounts() => accountUtility.GetActiveAccounts();

        public IAccount[] GetAllAccounts() => accountUtility.GetAccounts();
    }

    /// <summary>The docflows the program could not receive.</summary>
    public interface IBadDCCore
    {
        /// <summary>Those of the accounts that are not switched off.</summary>
        BadDCInfo[] GetSuitable();
        void Remove(Guid badDCInfoId);

        /// <summary>Queues receiving the docflow again; the metric events of the retry carry the id.</summary>
        void RetryRequestPackage(BadDCInfo badDCInfo, Guid metricsEventId);

        /// <summary>Queues receiving again the docflow of the transaction.</summary>
        void RetryRequestPackage(IBadTransactionInfo badTransactionInfo, Guid metricsEventId);
    }

    public class BadDCCore : IBadDCCore
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IJobQueueManager jobQueueManager;

        public BadDCCore(ISessionContainerFactory sessionContainerFactory, IJobQueueManager jobQueueManager)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.jobQueueManager = jobQueueManager ?? throw new ArgumentNullException(nameof(jobQueueManager));
        }

        public void RetryRequestPackage(BadDCInfo badDCInfo, Guid metricsEventId)
        {
            if (badDCInfo == null) throw new ArgumentNullException(nameof(badDCInfo));
            jobQueueManager.AddJobs(new IJob[] {new RetryRequestKELiteDocflowJob(badDCInfo, metricsEventId)});
        }

        public void RetryRequestPackage(IBadTransactionInfo badTransactionInfo, Guid metricsEventId)
        {
            var badDCInfo = (badTransactionInfo as BadTransactionInfo)?.BadDCInfo;
            if (badDCInfo == null)
                throw new ArgumentException("Неизвестен документооборот неполученного документа", nameof(badTransactionInfo));
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                badDCInfo = sessionContainer.Get<INHibernateService>().Get<BadDCInfo>(badDCInfo.Id).Loaded()
                            ?? throw new ArgumentException("Неполученный документооборот уже удален", nameof(badTransactionInfo));
            RetryRequestPackage(badDCInfo, metricsEventId);
        }

        public BadDCInfo[] GetSuitable()
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().GetAll<BadDCInfo>()
                                       .Where(info => info.Account != null && !info.Account.Disabled)
                                       .Select(info => info.Loaded()).ToArray();
        }

        public void Remove(Guid badDCInfoId)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var info = nHibernateService.Get<BadDCInfo>(badDCInfoId);
                if (info != null)
                    nHibernateService.Delete(info);
            }
        }
    }

    public static class DCTypesAccessor
    {
        /// <summary>The kinds of docflow (not the other pages of the main window), in the order the program lists them.</summary>
        public static DCType[] GetAll() =>
            Enum.GetValues(typeof(DCType)).Cast<DCType>().Where(type => type < DCType.Unknown).Distinct().OrderBy(type => type).ToArray();
    }
}
