// TelnoVik.LIT.KELite.Core.Service.AutoProcessing: the program sending by itself the report files put into a watched
// folder (auto-FNS, auto-ION) and exporting the documents of the docflows (auto-export). Each works only under a licence
// that names it: the settings alone do not turn it on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoIon;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Tools.Schedulers;
using TelnoVik.LIT.KELite.Tools.Warrant;

namespace TelnoVik.LIT.KELite.Core.Service.AutoProcessing
{
    /// <summary>A watched folder: whether the user turned it on, where it is and how often it is looked into.</summary>
    public class AutoProcessingSettings
    {
        public bool Enabled { get; set; }
        public string InputFolder { get; set; }
        public int CheckIntervalMinutes { get; set; } = 5;
    }

    /// <summary>Makes the loading of the files of a watched folder into jobs.</summary>
    public interface IAutoLoadTaskFactory
    {
        /// <summary>Queues a job for each file of the folder the kind sends (and starts the work); the number queued.</summary>
        int LoadFrom(string inputFolder);
    }

    /// <summary>Looks into the watched folder now and then, queues its files, and asks for the news after them.</summary>
    public class AutoProcessingCore
    {
        private static readonly ILog log = LogManager.GetLogger("AutoProcessing");
        private Scheduler scheduler;

        /// <param name="name">The name the log knows this processing by.</param>
        /// <param name="settings">The folder's settings, found enabled under the licence.</param>
        /// <param name="isDocumentsRequestAutomationOn">Whether the news of the kind are asked for by their own schedule (then not after each load).</param>
        /// <param name="taskFactory">Loads the folder's files.</param>
        /// <param name="getNews">Asks for the news of the kind.</param>
        public void Run(string name, IAutoCoreSettings settings, bool isDocumentsRequestAutomationOn, IAutoLoadTaskFactory taskFactory, Action getNews)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            if (taskFactory == null) throw new ArgumentNullException(nameof(taskFactory));
            if (getNews == null) throw new ArgumentNullException(nameof(getNews));
            if (string.IsNullOrWhiteSpace(settings.InputFolder))
                throw new InvalidOperationException($"{name}: не задана папка, из которой берутся документы");
            var interval = TimeSpan.FromMinutes(Math.Max(1, settings.CheckIntervalMinutes));
            scheduler = new Scheduler(name, token =>
                {
                    var loaded = taskFactory.LoadFrom(settings.InputFolder);
                    log.Info($"{name}: в очередь поставлено документов: {loaded}");
                    if (!isDocumentsRequestAutomationOn)
                        getNews();
                }, TimeSpan.Zero, interval, interval, log);
            scheduler.Start();
        }
    }

    /// <summary>
    /// Makes a file of the watched folder into a docflow and queues its sending; the file then goes to the folder's
    /// "Processed" folder, or to its "Errors" folder when it could not be made into a docflow.
    /// </summary>
    public abstract class AutoLoadFileJob : Job
    {
        protected AutoLoadFileJob(string filePath) : base(null, true)
        {
            FilePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }

        public string FilePath { get; }

        public override bool CanSkip() => true;

        protected override object ExecuteInternal(IJobExecutionContext context)
        {
            IDC dc;
            try
            {
                dc = CreateDC(context);
            }
            catch (Exception)
            {
                MoveTo("Errors");
                throw;
            }
            MoveTo("Processed");
            context.Get<IKELiteCore>().GetDCCore(dc.DCType).CreateSendJobs(new[] {dc}, false);
            context.WriteLog("Документооборот создан, его отправка поставлена в очередь");
            return dc;
        }

        /// <summary>The docflow of the file, made by the core of its kind.</summary>
        protected abstract IDC CreateDC(IJobExecutionContext context);

        /// <summary>One job a file: the file found again before its job ran is not queued twice.</summary>
        public override bool Equals(object obj) =>
            obj is AutoLoadFileJob other && other.GetType() == GetType() && string.Equals(other.FilePath, FilePath, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(FilePath);

        private void MoveTo(string folderName)
        {
            var folder = Path.Combine(Path.GetDirectoryName(FilePath) ?? "", folderName);
            Directory.CreateDirectory(folder);
            var target = Path.Combine(folder, Path.GetFileName(FilePath));
            if (File.Exists(target))
                File.Delete(target);
            File.Move(FilePath, target);
        }
    }

    /// <summary>Queues a job for each file of the folder that is no warrant.</summary>
    public abstract class AutoLoadTaskFactoryBase : IAutoLoadTaskFactory
    {
        private readonly IJobQueueEditor jobQueueEditor;
        private readonly IWarrantTypeDetector warrantTypeDetector;
        private readonly IJobExecutionController jobExecutionController;

        protected AutoLoadTaskFactoryBase(IJobQueueEditor jobQueueEditor, IWarrantTypeDetector warrantTypeDetector, IJobExecutionController jobExecutionController)
        {
            this.jobQueueEditor = jobQueueEditor ?? throw new ArgumentNullException(nameof(jobQueueEditor));
            this.warrantTypeDetector = warrantTypeDetector ?? throw new ArgumentNullException(nameof(warrantTypeDetector));
            this.jobExecutionController = jobExecutionController ?? throw new ArgumentNullException(nameof(jobExecutionController));
        }

        public int LoadFrom(string inputFolder)
        {
            if (!IsOn || !Directory.Exists(inputFolder))
                return 0;
            var jobs = new List<IJob>();
            foreach (var file in Directory.GetFiles(inputFolder).OrderBy(path => path, StringComparer.OrdinalIgnoreCase))
            {
                using (var stream = File.OpenRead(file))
                    if (warrantTypeDetector.CanDetectWarrantType(stream))
                        continue;
                jobs.Add(CreateJob(file));
            }
            if (jobs.Count == 0)
                return 0;
            jobQueueEditor.AddJobs(jobs);
            jobExecutionController.StartWork();
            return jobs.Count;
        }

        /// <summary>Whether the folder is still to be loaded (the user may turn it off while the program runs).</summary>
        protected virtual bool IsOn => true;

        protected abstract AutoLoadFileJob CreateJob(string filePath);
    }
}
