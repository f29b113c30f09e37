// TelnoVik.LIT.KELite.Core.Service.Formats: the forms classification the program recognises report files by: the one
// shipped with it (part 097's data folder, copied beside the program as data/classification.xml and
// data/formats-properties.xml).
using System;
using System.IO;
using Kontur.FormsClassification.Core;
using Vostok.Logging.Abstractions;

namespace TelnoVik.LIT.KELite.Core.Service.Formats
{
    /// <summary>
    /// Builds the classification from the shipped files when it is first asked for, and tells its subscribers of it then.
    /// </summary>
    public class ShippedClassificationProvider : IClassificationProvider
    {
        public const string ClassificationFileName = "classification.xml";
        public const string FormatsPropertiesFileName = "formats-properties.xml";

        private readonly string dataFolder;
        private readonly object sync = new object();
        private IClassificationSnapshot snapshot;

        /// <summary>On the data folder beside the program.</summary>
        [RoboContainer.Infection.ContainerConstructor]
        public ShippedClassificationProvider() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"))
        {
        }

        public ShippedClassificationProvider(string dataFolder)
        {
            this.dataFolder = dataFolder ?? throw new ArgumentNullException(nameof(dataFolder));
        }

        public IClassificationSnapshot Snapshot
        {
            get
            {
                IClassificationSnapshot built;
                lock (sync)
                {
                    if (snapshot != null)
                        return snapshot;
                    built = snapshot = Build();
                }
#pragma warning disable 618
                OnBuild?.Invoke(built);
#pragma warning restore 618
                OnUpdate?.Invoke(built);
                return built;
            }
        }

        [Obsolete]
        public event Action<IClassificationSnapshot> OnBuild;

        public event Action<IClassificationSnapshot> OnUpdate;

        /// <summary>The shipped files are one bundle; there are no resources of several sources to unite, so this is not raised.</summary>
#pragma warning disable 67
        [Obsolete]
        public event Action<string> OnResourceUnitingError;
#pragma warning restore 67

        public void Dispose()
        {
            lock (sync)
                snapshot = null;
        }

        private IClassificationSnapshot Build()
        {
            using (var classification = File.OpenRead(Path.Combine(dataFolder, ClassificationFileName)))
            using (var formatsProperties = File.OpenRead(Path.Combine(dataFolder, FormatsPropertiesFileName)))
                return new ClassificationSnapshotBuilder(new SilentLog()).BuildFromServerBundleStreams(classification, formatsProperties);
        }
    }
}
