// TelnoVik.LIT.KELite.Tools: settings kept in an XML file (XmlSerializer), loaded once and saved on request.
using System;
using System.IO;
using System.Xml.Serialization;

namespace TelnoVik.LIT.KELite.Tools
{
    public interface ISettingsProvider<TSettings>
    {
        TSettings Settings { get; }
        TSettings Load();
        void Save();
        void Save(TSettings settings);
    }

    /// <summary>
    /// Subclasses supply defaults and may repair loaded values; the read result is cached until
    /// Load or Save(TSettings) replaces it.
    /// </summary>
    public abstract class SettingsProvider<TSettings> : ISettingsProvider<TSettings> where TSettings : class
    {
        private readonly object sync = new object();
        private readonly bool createIfMissing;
        private TSettings settings;

        /// <param name="filePath">The XML file.</param>
        /// <param name="createIfMissing">Write the defaults to the file when it is missing or unreadable.</param>
        protected SettingsProvider(string filePath, bool createIfMissing)
        {
            FilePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
            this.createIfMissing = createIfMissing;
        }

        public string FilePath { get; }

        /// <summary>The settings, read from the file on first use.</summary>
        public TSettings Settings
        {
            get
            {
                // The lock is reentrant, so Save can call this getter while already holding sync.
                lock (sync)
                    return settings ?? (settings = Read());
            }
        }

        /// <summary>Reads the file again.</summary>
        public TSettings Load()
        {
            // An unreadable file replaces the cache with defaults.
            lock (sync)
                return settings = Read();
        }

        public void Save()
        {
            // With nothing read yet, this first reads the file, which with createIfMissing may
            // write the defaults, and then writes again.
            lock (sync)
                Write(Settings);
        }

        public void Save(TSettings newSettings)
        {
            lock (sync)
            {
                settings = newSettings ?? throw new ArgumentNullException(nameof(newSettings));
                Write(settings);
            }
        }

        protected abstract TSettings GetDefault();

        /// <summary>Repairs values after loading.</summary>
        protected virtual void Correct(TSettings loaded)
        {
        }

        private TSettings Read()
        {
            TSettings result = null;
            if (File.Exists(FilePath))
            {
                try
                {
                    // XmlSerializer reports malformed XML as InvalidOperationException, so such a
                    // file is treated like a missing one; I/O errors still propagate.
                    using (var stream = File.OpenRead(FilePath))
                        result = (TSettings)new XmlSerializer(typeof(TSettings)).Deserialize(stream);
                }
                catch (InvalidOperationException)
                {
                    result = null;
                }
            }
            var missing = result == null;
            if (missing) result = GetDefault();
            // Defaults pass through Correct too.
            Correct(result);
            // Loaded values changed by Correct are not written back; only missing or unreadable
            // files are replaced with defaults.
            if (missing && createIfMissing) Write(result);
            return result;
        }

        private void Write(TSettings value)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            // Serializing into a side file first keeps the old file intact if serialization
            // throws.
            var temp = FilePath + ".tmp";
            using (var stream = File.Create(temp))
                new XmlSerializer(typeof(TSettings)).Serialize(stream, value);
            if (File.Exists(FilePath)) File.Delete(FilePath);
            File.Move(temp, FilePath);
        }
    }
}
