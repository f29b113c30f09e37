// TelnoVik.LIT.KELite.Core: the core the Reports sender works through: the cores of the docflow kinds, the docflows of any
// kind, the accounts, and the queries of the program's lists and searches over the database.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Service.Manager.CertificateUpdaters;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Service.RichReporting;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.KELite.Core
{
    public interface IKELiteCore
    {
        /// <summary>The version of the program that works through the core (set by AssignClientInfo).</summary>
        Version ClientVersion { get; }

        /// <summary>Names the program working through the core; its metrics and requests carry the name and version.</summary>
        void AssignClientInfo(string clientName, string clientVersion);

        IDCCommonCore DCCommonCore { get; }
        IAccountCore AccountCore { get; }
        IBadDCCore BadDCCore { get; }

        /// <summary>The tax reports of the order before 534.</summary>
        IOldFnsCore OldFnsCore { get; }

        /// <summary>The queue of jobs (sending, receiving, checking) and the worker that runs it.</summary>
        IJobQueueManager JobQueueManager { get; }
        IJobBackgroundWorker JobBackgroundWorker { get; }

        /// <summary>The descriptors of the docflows the program's lists hold.</summary>
        IDCsStorage DCsStorage { get; }

        /// <summary>The core of the kind of docflow; throws when the program has none for it.</summary>
        IDCCore GetDCCore(DCType dcType);

        /// <summary>The core of that class (or interface); throws when the program has none.</summary>
        T GetDCCore<T>() where T : class, IDCCore;

        /// <summary>The values of the fields of the rows of the persisted class that meet the condition.</summary>
        List<T> Select<T>(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct);

        long SelectCount(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct);

        /// <summary>The ids of at most maxResults docflows of the kind that meet the condition, the latest first.</summary>
        IList<Guid> Find(DCType dcType, int maxResults, DbExpression expression);

        /// <summary>The program's licence, read once from the reporting service.</summary>
        ILicenceInfo LicenceInfo { get; }

        /// <summary>Replaces the certificates the accounts keep that the user's store has a renewal of; those replaced.</summary>
        IList<IUpdatedCertificateInfo> UpdateCertificates();

        /// <summary>Updates the active accounts from the reporting service; how each went.</summary>
        IList<AccountUpdateInfo> UpdateActiveAccounts();
    }

    public class KELiteCore : IKELiteCore
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IReportingApiClientHolder reportingApiClientHolder;
        private readonly IDCCore[] dcCores;
        private readonly ICertificatesUpdater certificatesUpdater;
        private readonly IActiveAccountsUpdater activeAccountsUpdater;
        private readonly Lazy<ILicenceInfo> licenceInfo;

        public KELiteCore(ISessionContainerFactory sessionContainerFactory, IDCCommonCore dcCommonCore, IAccountCore accountCore, IBadDCCore badDCCore,
                          IDCCore[] dcCores, IReportingApiClientHolder reportingApiClientHolder, ICertificatesUpdater certificatesUpdater,
                          IActiveAccountsUpdater activeAccountsUpdater, ILicenceInfoProvider licenceInfoProvider,
                          IDCsStorage dcsStorage, IJobQueueManager jobQueueManager, IJobBackgroundWorker jobBackgroundWorker, IOldFnsCore oldFnsCore)
        {
            JobQueueManager = jobQueueManager ?? throw new ArgumentNullException(nameof(jobQueueManager));
            JobBackgroundWorker = jobBackgroundWorker ?? throw new ArgumentNullException(nameof(jobBackgroundWorker));
            this.certificatesUpdater = certificatesUpdater ?? throw new ArgumentNullException(nameof(certificatesUpdater));
            this.activeAccountsUpdater = activeAccountsUpdater ?? throw new ArgumentNullException(nameof(activeAccountsUpdater));
            if (licenceInfoProvider == null) throw new ArgumentNullException(nameof(licenceInfoProvider));
            licenceInfo = new Lazy<ILicenceInfo>(licenceInfoProvider.GetLicenceInfo);
            BadDCCore = badDCCore ?? throw new ArgumentNullException(nameof(badDCCore));
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            DCCommonCore = dcCommonCore ?? throw new ArgumentNullException(nameof(dcCommonCore));
            AccountCore = accountCore ?? throw new ArgumentNullException(nameof(accountCore));
            this.dcCores = dcCores ?? throw new ArgumentNullException(nameof(dcCores));
            this.reportingApiClientHolder = reportingApiClientHolder ?? throw new ArgumentNullException(nameof(reportingApiClientHolder));
            DCsStorage = dcsStorage ?? throw new ArgumentNullException(nameof(dcsStorage));
            OldFnsCore = oldFnsCore ?? throw new ArgumentNullException(nameof(oldFnsCore));
            ClientVersion = CoreVersion;
        }

        /// <summary>The version of the core itself.</summary>
        public static Version CoreVersion => typeof(KELiteCore).Assembly.GetName().Version;

        public Version ClientVersion { get; private set; }

        public IDCCommonCore DCCommonCore { get; }

        public IAccountCore AccountCore { get; }

        public IBadDCCore BadDCCore { get; }

        public IOldFnsCore OldFnsCore { get; }

        public IJobQueueManager JobQueueManager { get; }

        public IJobBackgroundWorker JobBackgroundWorker { get; }

        public IDCsStorage DCsStorage { get; }

        public void AssignClientInfo(string clientName, string clientVersion)
        {
            if (string.IsNullOrEmpty(clientName)) throw new ArgumentException("No client name", nameof(clientName));
            ClientVersion = Version.Parse(clientVersion ?? throw new ArgumentNullException(nameof(clientVersion)));
            reportingApiClientHolder.AssignClientInfo(clientName, clientVersion);
        }

        public IDCCore GetDCCore(DCType dcType) =>
            dcCores.FirstOrDefault(core => core.DCType == dcType) ?? throw new ArgumentOutOfRangeException(nameof(dcType), dcType, "Нет ядра документооборота этого типа");

        public T GetDCCore<T>() where T : class, IDCCore =>
            dcCores.OfType<T>().FirstOrDefault() ?? throw new InvalidOperationException($"Нет ядра документооборота {typeof(T).Name}");

        public List<T> Select<T>(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().Select<T>(selectFields, persistentObjectType, whereExpression, distinct);
        }

        public long SelectCount(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().SelectCount(selectFields, persistentObjectType, whereExpression, distinct);
        }

        public ILicenceInfo LicenceInfo => licenceInfo.Value;

        public IList<IUpdatedCertificateInfo> UpdateCertificates() => certificatesUpdater.UpdateCertificates();

        public IList<AccountUpdateInfo> UpdateActiveAccounts() => activeAccountsUpdater.UpdateActiveAccounts();

        public IList<Guid> Find(DCType dcType, int maxResults, DbExpression expression)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().Find(dcType, maxResults, expression);
        }
    }
}
