// Small namespaces of TelnoVik.LIT.KELite.Tools: local (installation) information, file and serializer helpers,
// the operating-system version, argument assertions and exception descriptions.
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.KELite.Tools.LocalInformation
{
    /// <summary>What this installation of the program knows about itself (the help address).</summary>
    [XmlRoot("localInformation")]
    public class LocalInformationSettings
    {
        public string HelpUrl { get; set; }
    }

    /// <summary>Reads LocalInformation.xml of the program's settings folder.</summary>
    public class LocalInformationProvider : SettingsProvider<LocalInformationSettings>
    {
        public LocalInformationProvider()
            : base(Path.Combine(ApplicationLocation.ConfigurationLocation.RootDirectory.GetPath(), "LocalInformation.xml"), false)
        {
        }

        protected override LocalInformationSettings GetDefault() => new LocalInformationSettings();
    }
}

namespace TelnoVik.LIT.KELite.Tools.IO
{
    public static class FileTools
    {
        /// <summary>Writes through a temporary file, so readers never see half a file.</summary>
        public static void WriteAllBytesAtomically(string path, byte[] bytes)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            var temp = path + ".tmp";
            File.WriteAllBytes(temp, bytes);
            if (File.Exists(path)) File.Delete(path);
            File.Move(temp, path);
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.SerializerTools
{
    public static class XmlSerializerTools
    {
        public static byte[] Serialize<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(Stream stream) => (T)new XmlSerializer(typeof(T)).Deserialize(stream);
    }
}

namespace TelnoVik.LIT.KELite.Tools.OS
{
    public enum OSVersions
    {
        WinXP,
        WinVista,
        Win7,
        Win8,
        Win10
    }

    /// <summary>The Windows version the program runs on; on other systems (Mono on Linux) no Windows version is reached.</summary>
    public class OSVersionDetector
    {
        public static readonly OSVersionDetector Instance = new OSVersionDetector();

        public bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public bool CurrentNotLessThan(OSVersions version)
        {
            if (!IsWindows) return false;
            var current = Environment.OSVersion.Version;
            return current >= ToVersion(version);
        }

        private static Version ToVersion(OSVersions version)
        {
            switch (version)
            {
                case OSVersions.WinXP: return new Version(5, 1);
                case OSVersions.WinVista: return new Version(6, 0);
                case OSVersions.Win7: return new Version(6, 1);
                case OSVersions.Win8: return new Version(6, 2);
                default: return new Version(10, 0);
            }
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Assertions
{
    public static class Assert
    {
        public static T NotNull<T>(T value, string name) where T : class => value ?? throw new ArgumentNullException(name);

        public static void That(bool condition, string message)
        {
            if (!condition) throw new InvalidOperationException(message);
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Diagnosers
{
    public static class ExceptionDescriber
    {
        /// <summary>The messages of the exception and of its inner exceptions, one a line.</summary>
        public static string GetFullMessage(Exception exception)
        {
            var builder = new StringBuilder();
            for (var e = exception; e != null; e = e.InnerException)
                builder.AppendLine(e.GetType().Name + ": " + e.Message);
            return builder.ToString().TrimEnd();
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);
    }
}
