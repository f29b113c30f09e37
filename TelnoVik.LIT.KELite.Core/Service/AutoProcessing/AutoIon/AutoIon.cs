// TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoIon: requests to the tax service's information service (ION) put
// into the watched folder are sent by the program itself, under a licence that names the feature.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Tools.Warrant;

namespace TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoIon
{
    /// <summary>A watched folder as the auto-processing core reads it.</summary>
    public interface IAutoCoreSettings
    {
        /// <summary>On only when the user turned it on and the licence names the feature.</summary>
        bool IsEnabled(ILicenceInfo licenceInfo);

        string InputFolder { get; }
        int CheckIntervalMinutes { get; }
    }

    /// <summary>The settings of the watched folder of a licensed feature.</summary>
    public abstract class AutoCoreSettings : IAutoCoreSettings
    {
        private readonly AutoProcessingSettings settings;
        private readonly LicencedFeature feature;

        protected AutoCoreSettings(AutoProcessingSettings settings, LicencedFeature feature)
        {
            this.settings = settings ?? new AutoProcessingSettings();
            this.feature = feature;
        }

        public bool IsEnabled(ILicenceInfo licenceInfo)
        {
            if (licenceInfo == null) throw new ArgumentNullException(nameof(licenceInfo));
            return settings.Enabled && licenceInfo.LicencedFeatures != null && licenceInfo.LicencedFeatures.Contains(feature);
        }

        public string InputFolder => settings.InputFolder;
        public int CheckIntervalMinutes => settings.CheckIntervalMinutes;
    }

    public class AutoIonSettings : AutoProcessingSettings
    {
    }

    public class AutoIonCoreSettings : AutoCoreSettings
    {
        public AutoIonCoreSettings(AutoIonSettings settings) : base(settings, LicencedFeature.AutoIon)
        {
        }
    }

    public class FnsIonAutoLoadTaskFactory : AutoLoadTaskFactoryBase
    {
        public FnsIonAutoLoadTaskFactory(IJobQueueEditor jobQueueEditor, IWarrantTypeDetector warrantTypeDetector, IJobExecutionController jobExecutionController)
            : base(jobQueueEditor, warrantTypeDetector, jobExecutionController)
        {
        }

        protected override AutoLoadFileJob CreateJob(string filePath) => new AutoLoadIonRequestJob(filePath);
    }

    /// <summary>Makes the request file of the watched folder into an ION docflow.</summary>
    public class AutoLoadIonRequestJob : AutoLoadFileJob
    {
        public AutoLoadIonRequestJob(string filePath) : base(filePath)
        {
        }

        public override string Text() => "АвтоИОН: добавление запроса " + System.IO.Path.GetFileName(FilePath);

        protected override IDC CreateDC(IJobExecutionContext context)
        {
            var result = context.Get<IKELiteCore>().GetDCCore<IIonCore>().CreateDCFromFile(FilePath);
            if (result.Exception != null)
                throw result.Exception;
            return result.DC;
        }
    }
}
