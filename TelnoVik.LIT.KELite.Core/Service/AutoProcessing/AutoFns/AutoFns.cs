// TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoFns: tax reports put into the watched folder are sent by the
// program itself, under a licence that names the feature.
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoIon;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Warrant;

namespace TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoFns
{
    /// <summary>
    /// The tax reports' watched folder adds nothing to the base settings.
    /// </summary>
    public class AutoFnsSettings : AutoProcessingSettings
    {
    }

    public class AutoFnsCoreSettings : AutoCoreSettings
    {
        /// <summary>
        /// Binds these settings to the AutoFns licence feature, so IsEnabled is true only when the
        /// user turned the folder on and the licence names it.
        /// </summary>
        public AutoFnsCoreSettings(AutoFnsSettings settings) : base(settings, LicencedFeature.AutoFns)
        {
        }
    }

    public class FnsAutoLoadTaskFactory : AutoLoadTaskFactoryBase
    {
        public FnsAutoLoadTaskFactory(AutoFnsSettings settings, IJobQueueEditor jobQueueEditor, IWarrantTypeDetector warrantTypeDetector, IJobExecutionController jobExecutionController)
            : base(jobQueueEditor, warrantTypeDetector, jobExecutionController)
        {
            // With no settings given, Enabled stays false, so IsOn is false and every LoadFrom
            // returns 0.
            Settings = settings ?? new AutoFnsSettings();
        }

        public AutoFnsSettings Settings { get; }

        protected override bool IsOn => Settings.Enabled;

        /// <summary>
        /// Every file not taken for a warrant becomes its own job, and the job's equality keeps a
        /// file from being queued twice.
        /// </summary>
        protected override AutoLoadFileJob CreateJob(string filePath) => new AutoLoadFnsReportJob(filePath);
    }

    /// <summary>Makes the report file of the watched folder into a tax report's docflow.</summary>
    public class AutoLoadFnsReportJob : AutoLoadFileJob
    {
        public AutoLoadFnsReportJob(string filePath) : base(filePath)
        {
        }

        public override string Text() => "АвтоФНС: добавление отчета " + System.IO.Path.GetFileName(FilePath);

        protected override IDC CreateDC(IJobExecutionContext context)
        {
            // Wraps the file in a document proxy and passes an empty list of file proxies.
            var parameters = new FnsDCCreationParams(DocumentProxyFactory.Create(new TelnoVik.LIT.Core.File(FilePath)), null, new IFileDocumentProxy[0]);
            // The tax core returns the docflow through the out parameter; if it throws, the base
            // job moves the file to Errors.
            context.Get<IKELiteCore>().GetDCCore<IFnsCore>().CreateDCFromFile(parameters, out IFns534ReportDC dc);
            return dc;
        }
    }
}
