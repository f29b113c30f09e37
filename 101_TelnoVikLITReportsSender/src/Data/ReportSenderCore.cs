/*
 * Connects the main window and its docflow list to the KELite core. Most operations fetch the
 * type-specific docflow core and have it create check, send, printed-form, log or retry jobs.
 * Where asked, they also request logs for the accounts those jobs use, and then call
 * jobController.StartWork so the queued work runs. Adding documents turns a map of classified
 * files into add commands, drops commands whose files another command already claims, and shows
 * them in a modal AddDocumentsForm2. Archive changes update the view descriptors in
 * rootDataProvider before the store, so the list reflects them at once. All state is the readonly
 * dependencies passed to the constructor.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.AddReports;
using TelnoVik.LIT.ReportsSender.AddReports.Commands;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using TelnoVik.LIT.ReportsSender.Presentation;

#endregion

namespace TelnoVik.LIT.ReportsSender.Data
{
    public partial class ReportSenderCore : IReportSenderCoreForSimpleIntegration
    {
        /// <summary>
        /// Null checks cover only core, rootDataProvider, mainForm, jobController and the three
        /// factories. The other dependencies are stored exactly as passed.
        /// </summary>
        public ReportSenderCore(
            [NotNull] IKELiteCore core,
            [NotNull] RootDataProvider rootDataProvider,
            [NotNull] MainForm mainForm,
            [NotNull] IJobExecutionController jobController,
            [NotNull] IAccountUtility accountUtility,
            IFnsIonPayerOrganizationChecker fnsIonPayerOrganizationChecker,
            IAddStatDCWrapper addStatDCWrapper,
            IAddFnsIonDCWrapper fnsIonDCWrapper,
            IAddedFilesRemover addedFilesRemover,
            [NotNull] IAddDocumentExceptionHandlerSelectorFactory addDocumentExceptionHandlerSelectorFactory,
            [NotNull] IDCCommandFactory dcCommandFactory,
            [NotNull] IAddDocumentForm2Factory addDocumentForm2Factory,
            [NotNull] IKELiteCoreSettings settings)
        {
            if(core == null)
                throw new ArgumentNullException("core");
            if(rootDataProvider == null)
                throw new ArgumentNullException("rootDataProvider");
            if(mainForm == null)
                throw new ArgumentNullException("mainForm");
            if(jobController == null)
                throw new ArgumentNullException("jobController");
            this.core = core;
            this.rootDataProvider = rootDataProvider;
            this.mainForm = mainForm;
            this.jobController = jobController;
            this.accountUtility = accountUtility;
            this.fnsIonPayerOrganizationChecker = fnsIonPayerOrganizationChecker;
            this.addStatDCWrapper = addStatDCWrapper;
            this.fnsIonDCWrapper = fnsIonDCWrapper;
            this.addedFilesRemover = addedFilesRemover;
            this.addDocumentExceptionHandlerSelectorFactory = addDocumentExceptionHandlerSelectorFactory ?? throw new ArgumentNullException("addDocumentExceptionHandlerSelectorFactory");
            this.dcCommandFactory = dcCommandFactory ?? throw new ArgumentNullException("dcCommandFactory");
            this.addDocumentForm2Factory = addDocumentForm2Factory ?? throw new ArgumentNullException("addDocumentForm2Factory");
            this.settings = settings;
        }

        /// <summary>
        /// Loads the FNS docflow through the old FNS core and pushes a fresh view descriptor into
        /// rootDataProvider, so the list shows its current state before the docflow is returned.
        /// </summary>
        public MNSReportDC FindFnsReportDC(Guid dcId)
        {
            MNSReportDC dc = core.OldFnsCore.FindDC(dcId);

            IDCViewDescriptor descriptor = DCViewDescriptorFactory.Create(dc);
            rootDataProvider.AddOrUpdate(descriptor);

            return dc;
        }

        /// <summary>
        /// Creates check jobs for all given docflows through the core for dcType. With requestLog
        /// it also asks for logs for the distinct enabled accounts those jobs use. StartWork comes
        /// last, after every job is created.
        /// </summary>
        public void Check(DCType dcType, IList<DC> dcs, bool requestLog)
        {
            IDCCore dcCore = core.GetDCCore(dcType);
            IEnumerable<Job> jobs = dcCore.CreateCheckJobs(dcs.Cast<IDC>().ToArray());


            if(requestLog)
            {
                ICollection<IAccount> actualAccounts = JobsToActualAccounts(jobs);
                dcCore.RetrieveLog(actualAccounts, false);
            }

            jobController.StartWork();
        }

        /// <summary>
        /// Works like Check, but builds send jobs and passes ignoreCheckErrors through to the
        /// docflow core.
        /// </summary>
        public void Send(DCType dcType, IList<DC> dcs, bool requestLog, bool ignoreCheckErrors = false)
        {
            IDCCore dcCore = core.GetDCCore(dcType);
            Job[] jobs = dcCore.CreateSendJobs(dcs.Cast<IDC>().ToArray(), ignoreCheckErrors);


            if(requestLog)
            {
                ICollection<IAccount> actualAccounts = JobsToActualAccounts(jobs);
                dcCore.RetrieveLog(actualAccounts, false);
            }

            jobController.StartWork();
        }

        public IPFRReportDC CreatePfrReportDC(IFileDocumentProxy[] bunches, IFileDocumentProxy[] attachments)
        {
            return core.GetDCCore<PfrCore>().CreateAndReassignDCFromFiles(bunches, attachments);
        }

        /// <summary>
        /// With an empty protocols array, the call falls back to the two-list CreateDCFromFiles.
        /// Otherwise protocols go in as the second argument, ahead of attachments. A null protocols
        /// array throws NullReferenceException at the Length check.
        /// </summary>
        public IPFRReportDC CreatePfrReportDC(IFileDocumentProxy[] bunches, IFileDocumentProxy[] attachments, IFileDocumentProxy[] protocols)
        {
            if(protocols.Length == 0)
                return core.GetDCCore<PfrCore>().CreateDCFromFiles(bunches, attachments);

            return core.GetDCCore<PfrCore>().CreateDCFromFiles(bunches, protocols, attachments);
        }

        public void SwitchUIToViewAtStartup(DCType dcType)
        {
            mainForm.SetStartupLeftPanelDCType(dcType);
        }

        /// <summary>
        /// Only six docflow types pass the guard: FNS, Stat, Pfr, Sfr, Fss and Fns534Submission.
        /// Any other type throws NotImplementedException before any job is created. Each docflow
        /// may yield several jobs, and SelectMany flattens them into one array.
        /// </summary>
        public void RequestPrintedForms(DCType dcType, IList<IDC> dcs, bool requestLog)
        {
            if(dcType != DCType.FNS &&
                dcType != DCType.Stat &&
                dcType != DCType.Pfr &&
                dcType != DCType.Sfr &&
                dcType != DCType.Fss &&
                dcType != DCType.Fns534Submission)
                throw new NotImplementedException("Заказ печатных форм доступен только для документооборотов ФНС, Росстат, ПФР, СФР и ФСС");

            IDCCore dcCore = core.GetDCCore(dcType);
            Job[] jobs = dcs.SelectMany(dcCore.CreateRequestPrintedFormJobs).NotNulls().ToArray();

            if(requestLog)
            {
                ICollection<IAccount> actualAccounts = JobsToActualAccounts(jobs);
                dcCore.RetrieveLog(actualAccounts, false);
            }

            jobController.StartWork();
        }

        /// <summary>
        /// Creates one PFR check job per docflow and ignores what CreateCheckJob returns. Unlike
        /// Check, it never requests a log.
        /// </summary>
        public void CheckPfr(IList<IDC> dcs)
        {
            IDCCore pfrCore = core.GetDCCore<PfrCore>();

            dcs.ForEach(dc =>
                {
                    pfrCore.CreateCheckJob(dc);
                    return;
                });

            jobController.StartWork();
        }

        /// <summary>
        /// GetDC and FindDC both look up by the descriptor's Id and differ only in which
        /// DCCommonCore method they call.
        /// </summary>
        public IDC GetDC(IDCViewDescriptor dcDescriptor)
        {
            return core.DCCommonCore.GetDC(dcDescriptor.Id);
        }

        public IDC FindDC(IDCViewDescriptor dcDescriptor)
        {
            return core.DCCommonCore.FindDC(dcDescriptor.Id);
        }

        public IList<DC> FindDCs(IEnumerable<IDCViewDescriptor> dcDescriptors)
        {
            IList<Guid> ids = dcDescriptors.Select(descriptor => descriptor.Id).ToList();
            return core.DCCommonCore.FindDCs(ids);
        }

        /// <summary>
        /// Returns a new list of the descriptors that rootDataProvider.IsAccepted passes, so later
        /// changes to the provider do not alter it.
        /// </summary>
        public IList<IDCViewDescriptor> GetActiveFilteredDCs()
        {
            return rootDataProvider.GetDCDescriptors().Where(dc => rootDataProvider.IsAccepted(dc)).ToList();
        }

        [NotNull]
        public ILicenceInfo LicenceInfo
        {
            get { return core.LicenceInfo; }
        }

        /// <summary>
        /// The members from here to CreateLetterDC pass their arguments straight to the core or its
        /// account core, adding no logic of their own.
        /// </summary>
        internal List<T> Select<T>(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct)
        {
            return core.Select<T>(selectFields, persistentObjectType, whereExpression, distinct);
        }

        internal long SelectCount(Field[] selectFields, Type persistentObjectType, DbExpression whereExpression, bool distinct)
        {
            return core.SelectCount(selectFields, persistentObjectType, whereExpression, distinct);
        }

        internal IAccount[] GetActiveAccounts()
        {
            return core.AccountCore.GetActiveAccounts();
        }

        internal IAccount[] GetAllAccounts()
        {
            return core.AccountCore.GetAllAccounts();
        }

        /// <summary>
        /// Returns only ids, at most maxResults of them, for docflows of dcType that match
        /// expression.
        /// </summary>
        internal IList<Guid> FindDCs(DCType dcType, int maxResults, [NotNull] DbExpression expression)
        {
            return core.Find(dcType, maxResults, expression);
        }

        internal DC CreateLetterDC(LetterData letterData)
        {
            return core.GetDCCore<LetterCore>().CreateDC(letterData);
        }

        /// <summary>
        /// The accounts are read once and shared by the exception handler selector and the form, so
        /// both see the same set. Each call gets a new batchId. ShowDialog blocks until the user
        /// closes the form, and the method then returns the form's DCs.
        /// </summary>
        public List<IDC> CreateDCs(IDictionary<PossibleDCType, List<IFileProperties>> map)
        {
            IAccount[] accounts = accountUtility.GetAccounts();

            IAddDocumentExceptionHandlerSelector addDocumentExceptionSelector = addDocumentExceptionHandlerSelectorFactory.Create(core, accounts);
            var batchId = Guid.NewGuid();
            var commands = CreateAddDCCommands(map, addDocumentExceptionSelector);
            AddDocumentsForm2 addDocumentsForm2 = addDocumentForm2Factory.Create(commands, accounts, addDocumentExceptionSelector, mainForm.GetSettingsFromView().LeftPanelSelectedName, batchId);
            addDocumentsForm2.ShowDialog(mainForm);
            return addDocumentsForm2.DCs;
        }

        /// <summary>
        /// Marks each descriptor archived and refreshes the view first, then persists the change by
        /// id through DCCommonCore. MoveFromArchive follows the same order with IsArchived set to
        /// false.
        /// </summary>
        internal void MoveToArchive(IList<IDCViewDescriptor> descriptors)
        {
            descriptors.ForEach(dc => { dc.IsArchived = true; });
            rootDataProvider.AddOrUpdate(descriptors);
            core.DCCommonCore.MoveToArchive(descriptors.ToIds());
        }

        internal void MoveFromArchive(IList<IDCViewDescriptor> descriptors)
        {
            descriptors.ForEach(dc => { dc.IsArchived = false; });
            rootDataProvider.AddOrUpdate(descriptors);
            core.DCCommonCore.MoveFromArchive(descriptors.ToIds());
        }

        /// <summary>
        /// Changes only the stored read state. The descriptors themselves are not modified or
        /// re-added to rootDataProvider here.
        /// </summary>
        internal void ChangeReadState(bool isRead, IEnumerable<IDCViewDescriptor> descriptors)
        {
            core.DCCommonCore.ChangeReadState(isRead, descriptors.ToIds());
        }

        /// <summary>
        /// Goes through CanDo, so an empty dcs returns false. One docflow that cannot be sent makes
        /// the whole call false.
        /// </summary>
        internal bool CanSend(DCType dcType, params DC[] dcs)
        {
            IDCCore dcCore = core.GetDCCore(dcType);
            return CanDo(dc => dcCore.CanSend(dc, false), dcs);
        }

        internal void ReloadActiveDCs(INHibernateService nHibernateService, IDCPresentationFactory presentationFactory, IDCDataProviderFilterFactory dataProviderFilterFactory = null)
        {
            rootDataProvider.ReloadActiveDCs(nHibernateService, presentationFactory, dataProviderFilterFactory);
        }

        /// <summary>
        /// Every docflow given can be removed: none is sent yet (its view's rule) and none is the one the queue's job
        /// works on now. With no docflows this returns false.
        /// </summary>
        internal bool CanRemove(params DC[] dcs)
        {
            return CanDo(dc => DCViewDescriptorFactory.Create(dc).CanRemove && !DCIsOnProcessing(dc), dcs);
        }

        /// <summary>
        /// The whole set is checked before anything is deleted, so a single docflow that cannot be
        /// removed aborts the call with no removals. An empty array also throws, because CanDo
        /// returns false when there are no items.
        /// </summary>
        internal void Remove(DC[] dcs)
        {
            if(!CanRemove(dcs))
                throw new Exception("Нельзя удалить данные отчеты");

            foreach(DC dc in dcs)
            {
                core.DCCommonCore.RemoveDC(dc);
            }
        }

        /// <summary>
        /// StartWork runs after each retry inside the loop, so an empty array never calls it. The
        /// IBadTransactionInfo overload calls it once after its loop, even when the array is empty.
        /// </summary>
        internal void RetryRequestPackage(Guid metricsEventId, [NotNull] params BadDCInfo[] badDCInfos)
        {
            if(badDCInfos == null)
                throw new ArgumentNullException("badDCInfos");

            foreach(var badDCInfo in badDCInfos)
            {
                core.BadDCCore.RetryRequestPackage(badDCInfo, metricsEventId);
                jobController.StartWork();
            }
        }

        internal void RetryRequestPackage(Guid metricsEventId, [NotNull] params IBadTransactionInfo[] badTransactionInfos)
        {
            if(badTransactionInfos == null)
                throw new ArgumentNullException("badTransactionInfos");

            foreach(var badTransactionInfo in badTransactionInfos)
            {
                core.BadDCCore.RetryRequestPackage(badTransactionInfo, metricsEventId);
            }
            jobController.StartWork();
        }

        /// <summary>
        /// RequestLogForPeriod returns its jobs, and they are queued here explicitly through
        /// JobQueueManager before work starts. The single account is wrapped in a one-element
        /// array.
        /// </summary>
        internal void RetrieveLogForPeriod(DCType dcType, DateTime from, DateTime to, IAccount account)
        {
            ICollection<IJob> jobs = core.GetDCCore(dcType).RequestLogForPeriod(new[] {account}, from, to);
            core.JobQueueManager.AddJobs(jobs);
            jobController.StartWork();
        }

        /// <summary>
        /// Requests the log for one account only, without the full-history variant used by
        /// RetrieveAllLog.
        /// </summary>
        internal void RetrieveLog(DCType dcType, IAccount account)
        {
            core.GetDCCore(dcType).RetrieveLog(account, false);
            jobController.StartWork();
        }

        internal void RetrieveAllLog(DCType dcType, IAccount account)
        {
            core.GetDCCore(dcType).RetrieveAllLog(account);
            jobController.StartWork();
        }

        /// <summary>
        /// Requests logs for every active account of dcType, not only the accounts used by specific
        /// docflows.
        /// </summary>
        internal void RetrieveLog(DCType dcType)
        {
            IDCCore dcCore = core.GetDCCore(dcType);
            IAccount[] accounts = core.AccountCore.GetActiveAccounts();
            dcCore.RetrieveLog(accounts, false);
            jobController.StartWork();
        }

        /// <summary>
        /// Queues one AddLoadPrintedFormJobsJob per active account, with no docflow type given. For
        /// three active accounts, three jobs are added before StartWork.
        /// </summary>
        internal void ReceivePrintedForms()
        {
            IAccount[] accounts = core.AccountCore.GetActiveAccounts();
            core.JobQueueManager.AddJobs(accounts.Select(account => (IJob)new AddLoadPrintedFormJobsJob(account)));
            jobController.StartWork();
        }

        internal void RetrieveCheckResults(DCType dcType)
        {
            var dcCore = core.GetDCCore(dcType);
            IAccount[] accounts = core.AccountCore.GetActiveAccounts();
            dcCore.RetrieveCheckResults(accounts);
            jobController.StartWork();
        }

        internal bool DoExit()
        {
            return jobController.DoExit();
        }

        /// <summary>
        /// FNS, PFR and Fns534Submission commands come from dcCommandFactory. Stat, Fss,
        /// AddressedStatement and Sfr commands are built here, one per file entry. The map indexer
        /// requires those four keys to be present. Commands are concatenated with PFR before SFR.
        /// ToArray fixes the list, so the two filters below scan the same commands rather than
        /// rerunning the factories. Except also removes duplicate commands from the result.
        /// </summary>
        private List<IAddDCCommand> CreateAddDCCommands(IDictionary<PossibleDCType, List<IFileProperties>> map, IAddDocumentExceptionHandlerSelector addDocumentExceptionSelector)
        {
            IEnumerable<IAddDCCommand> fnsCommands = dcCommandFactory.CreateFnsDCAddCommands(core, mainForm, map, addDocumentExceptionSelector);
            IStatCore statCore = core.GetDCCore<StatCore>();
            IEnumerable<IAddDCCommand> statCommands = map[PossibleDCType.Stat].Select(x => new AddStatDCCommand(x, addStatDCWrapper, statCore, addedFilesRemover)).Cast<IAddDCCommand>();
            FssCore fssCore = core.GetDCCore<FssCore>();
            IEnumerable<IAddDCCommand> fssCommands = map[PossibleDCType.Fss].Select(x => new AddFssDCCommand(x, fssCore, addedFilesRemover)).Cast<IAddDCCommand>();
            IIonCore ionCore = core.GetDCCore<IIonCore>();
            IEnumerable<IAddDCCommand> ionCommands = map[PossibleDCType.AddressedStatement].Select(x => new AddFnsIonDCCommand(x, fnsIonDCWrapper, ionCore, fnsIonPayerOrganizationChecker, addedFilesRemover)).Cast<IAddDCCommand>();
            ISfrCore sfrCore = core.GetDCCore<ISfrCore>();
            IEnumerable<IAddDCCommand> sfrCommands = map[PossibleDCType.Sfr].Select(x => new AddSfrDCCommand(x, sfrCore, addedFilesRemover)).Cast<IAddDCCommand>();
            IEnumerable<IAddDCCommand> pfrCommands = dcCommandFactory.CreatePfrDCAddCommands(core, map, addDocumentExceptionSelector);
            IEnumerable<IAddDCCommand> fns534Commands = dcCommandFactory.CreateFns534SubmissionDCAddCommands(core, mainForm, map);

            var result = fnsCommands.Concat(statCommands).Concat(fssCommands).Concat(ionCommands).Concat(pfrCommands).Concat(sfrCommands).Concat(fns534Commands).ToArray();
            return (result.Except(GetCommandsForUsedUnknownTypeFiles(result)).Except(GetCommandsForFnsReportsUsedAsAttachments(result))).ToList();
        }

        /// <summary>
        /// Returns Unknown-type commands that share a file name with any typed command. For
        /// example, if a typed command owns a.xml and b.xml, an Unknown command for b.xml is
        /// returned and later dropped, while one for c.xml is kept. Names match by exact,
        /// case-sensitive string.
        /// </summary>
        private IEnumerable<IAddDCCommand> GetCommandsForUsedUnknownTypeFiles(IAddDCCommand[] allCommands)
        {
            var filenamesOfKnownFiles = new HashSet<string>(allCommands.Where(command => command.PossibleDCType != PossibleDCType.Unknown).SelectMany(command => command.FileNames));
            return allCommands.Where(command => command.PossibleDCType == PossibleDCType.Unknown)
                .Where(command => command.FileNames.Any(name => filenamesOfKnownFiles.Contains(name)));
        }

        /// <summary>
        /// Returns MnsReport commands whose files also appear in a Fns534Submission command, so
        /// those files are added only as part of the submission. For example, an MnsReport for
        /// r.xml is dropped when a submission lists r.xml.
        /// </summary>
        private IEnumerable<IAddDCCommand> GetCommandsForFnsReportsUsedAsAttachments(IAddDCCommand[] allCommands)
        {
            var filenamesOfFilesUsedInSubmissions = new HashSet<string>(allCommands.Where(command => command.PossibleDCType == PossibleDCType.Fns534Submission).SelectMany(command => command.FileNames));
            return allCommands.Where(command => command.PossibleDCType == PossibleDCType.MnsReport)
                .Where(command => command.FileNames.Any(name => filenamesOfFilesUsedInSubmissions.Contains(name)));
        }

        /// <summary>
        /// Only the queue's active job counts, and only when it is a PersistedDCJob in the
        /// Processing state for this docflow's Id. Jobs still waiting in the queue do not block
        /// removal. A null ActiveJob fails the type test and yields false.
        /// </summary>
        private bool DCIsOnProcessing(IDC dc)
        {
            IJob jobOnExecution = core.JobQueueManager.ActiveJob;
            if(jobOnExecution is PersistedDCJob)
            {
                if(jobOnExecution.State == JobState.Processing)
                    if(((PersistedDCJob)jobOnExecution).DCId == dc.Id)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Any stops at the first docflow that fails. When all pass, the length test makes an empty
        /// array false. For example, three docflows that all pass give true, one failure among them
        /// gives false, and none at all gives false.
        /// </summary>
        private static bool CanDo(Func<DC, bool> canDoDelegate, params DC[] dcs)
        {
            if(dcs.Any(dc => !canDoDelegate(dc)))
                return false;

            return dcs.Length != 0;
        }

        /// <summary>
        /// Collects accounts by Id, taking each account as accountUtility.FindAccount returns it
        /// now rather than the copy held by the job. Jobs with no account, ids that are not found,
        /// and disabled accounts are skipped. Skipped ids are not recorded, so FindAccount runs
        /// again for each later job that uses them. For example, two jobs on enabled A and one on
        /// disabled B give just {A}.
        /// </summary>
        [NotNull]
        private ICollection<IAccount> JobsToActualAccounts([NotNull] IEnumerable<Job> jobs)
        {
            var bufAccounts = new Dictionary<Guid, IAccount>();
            foreach(Job job in jobs)
            {
                IAccount account = job.Account;
                if(account != null)
                {
                    Guid accountId = account.Id;
                    if(!bufAccounts.ContainsKey(accountId))
                    {
                        IAccount actualAccount = accountUtility.FindAccount(accountId);
                        if(actualAccount != null && !actualAccount.Disabled)
                        {
                            bufAccounts.Add(accountId, actualAccount);
                        }
                    }
                }
            }
            return bufAccounts.Values;
        }

        /// <summary>
        /// Dependencies are set once in the constructor and never reassigned in this class.
        /// </summary>
        private readonly IKELiteCore core;
        private readonly MainForm mainForm;
        private readonly RootDataProvider rootDataProvider;
        private readonly IJobExecutionController jobController;
        private readonly IAccountUtility accountUtility;
        private readonly IFnsIonPayerOrganizationChecker fnsIonPayerOrganizationChecker;
        private readonly IAddStatDCWrapper addStatDCWrapper;
        private readonly IAddFnsIonDCWrapper fnsIonDCWrapper;
        private readonly IAddedFilesRemover addedFilesRemover;
        private readonly IAddDocumentExceptionHandlerSelectorFactory addDocumentExceptionHandlerSelectorFactory;
        private readonly IDCCommandFactory dcCommandFactory;
        private readonly IAddDocumentForm2Factory addDocumentForm2Factory;

        [NotNull] private readonly IKELiteCoreSettings settings;
    }
}
