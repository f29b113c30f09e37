// Small namespaces of TelnoVik.LIT.KELite.Tools: local (installation) information, file and serializer helpers,
// the operating-system version, argument assertions and exception descriptions.
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.KELite.Tools.LocalInformation
{
    /// <summary>What this installation of the program knows about itself: the help address and the servers offered for accounts.</summary>
    [XmlRoot("localInformation")]
    public class LocalInformationSettings
    {
        public string HelpUrl { get; set; }

        /// <summary>Server names, comma-separated.</summary>
        public string ServerAddresses { get; set; } = "";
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

namespace TelnoVik.LIT.KELite.Tools.Exceptions
{
    public static class ExceptionExtensions
    {
        /// <summary>The messages of the types that could not be loaded, one a line.</summary>
        public static string ConvertLoaderExceptionsToString(this System.Reflection.ReflectionTypeLoadException exception)
        {
            var builder = new StringBuilder();
            foreach (var loaderException in exception.LoaderExceptions)
                if (loaderException != null) builder.AppendLine(loaderException.GetType().Name + ": " + loaderException.Message);
            return builder.ToString().TrimEnd();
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

        public static bool StartsWithIgnoreCase(this string value, string prefix) =>
            value != null && prefix != null && value.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase);

        public static bool EqualsIgnoreCase(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

        public static bool ContainsIgnoreCase(this string value, string part) =>
            value != null && part != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        public static bool EndsWithIgnoreCase(this string value, string suffix) =>
            value != null && suffix != null && value.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);

        /// <summary>The text ending with a full stop (one is added unless it ends with . ! or ?).</summary>
        public static string AddFinalDot(this string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            var trimmed = value.TrimEnd();
            return trimmed.EndsWith(".") || trimmed.EndsWith("!") || trimmed.EndsWith("?") ? trimmed : trimmed + ".";
        }

        /// <summary>Every position where the part occurs (overlapping occurrences included).</summary>
        public static System.Collections.Generic.IEnumerable<int> AllIndexOf(this string value, string part, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(part)) yield break;
            for (var index = value.IndexOf(part, comparison); index >= 0; index = value.IndexOf(part, index + 1, comparison))
                yield return index;
        }

        public static string HtmlDecode(this string value) => System.Net.WebUtility.HtmlDecode(value);

        public static string JoinStrings(this System.Collections.Generic.IEnumerable<string> values, string separator) =>
            string.Join(separator, values);

        /// <summary>The text, or an empty one for none (a list cell of a value a report may lack).</summary>
        public static string GetStringSafely(this string value) => value ?? string.Empty;
    }

    public static class ObjectExtensions
    {
        /// <summary>The value's text, or an empty one for none.</summary>
        public static string ToStringSafely(this object value) => value?.ToString() ?? string.Empty;
    }

    public static class ExceptionExtensions
    {
        /// <summary>The help page of the failure: the first HelpLink set along the inner exceptions; null when none is.</summary>
        public static string GetHelpLink(this Exception exception)
        {
            for (var current = exception; current != null; current = current.InnerException)
                if (!string.IsNullOrEmpty(current.HelpLink))
                    return current.HelpLink;
            return null;
        }
    }

    public static class DateTimeExtensions
    {
        /// <summary>True for a date that stands for none: the least or the greatest date (a period a report does not state).</summary>
        public static bool IsInvalid(this DateTime value) => value == DateTime.MinValue || value == DateTime.MaxValue;
    }

    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this T[] items) => items == null || items.Length == 0;

        public static bool IsEmpty<T>(this System.Collections.Generic.IEnumerable<T> items) => !System.Linq.Enumerable.Any(items);

        public static void ForEach<T>(this System.Collections.Generic.IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items) action(item);
        }

        /// <summary>
        /// The items by their keys where a key may repeat: the first item of a key is kept and a null key is skipped
        /// (where ToDictionary would throw).
        /// </summary>
        public static System.Collections.Generic.IDictionary<TKey, TValue> ToDictionarySafely<TValue, TKey>(this System.Collections.Generic.IEnumerable<TValue> items, Func<TValue, TKey> getKey)
        {
            var result = new System.Collections.Generic.Dictionary<TKey, TValue>();
            foreach (var item in items)
            {
                var key = getKey(item);
                if (key != null && !result.ContainsKey(key))
                    result.Add(key, item);
            }
            return result;
        }

        /// <summary>The items that are not null.</summary>
        public static System.Collections.Generic.IEnumerable<T> NotNulls<T>(this System.Collections.Generic.IEnumerable<T> items) where T : class
        {
            foreach (var item in items)
                if (item != null) yield return item;
        }
    }

    public static class GuidExtensions
    {
        /// <summary>The Guid as 32 hex digits, no dashes or braces.</summary>
        public static string ToNumericString(this Guid value) => value.ToString("N");
    }

    public static class StreamExtensions
    {
        /// <summary>Copies the rest of the stream into the other one.</summary>
        public static void CopyStreamTo(this Stream source, Stream target) => source.CopyTo(target);

        /// <summary>The rest of the stream as a data piece.</summary>
        public static Data.IDataWithSize ReadData(this Stream stream) => new Data.MemoryData(Data.DataExtensions.ReadFully(stream));

        /// <summary>Writes the rest of the stream into the file, replacing what it held.</summary>
        public static void WriteToFile(this Stream stream, string fileName)
        {
            using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                stream.CopyTo(file);
        }
    }

    public static class BytesExtensions
    {
        /// <summary>A stream that reads the bytes.</summary>
        public static Stream GetStream(this byte[] bytes) => new MemoryStream(bytes, false);

        /// <summary>Writes the bytes into the file, replacing what it held.</summary>
        public static void WriteToFile(this byte[] bytes, TelnoVik.LIT.Core.File file) => file.WriteAllBytes(bytes);
    }

    public static class WebRequestExtensions
    {
        /// <summary>Sets "Range: bytes=from-to" as given (HttpWebRequest.AddRange checks the values against int ranges on old frameworks).</summary>
        public static void AddRangeWithoutValidation(this System.Net.HttpWebRequest request, long from, long to)
        {
            var method = typeof(System.Net.WebHeaderCollection).GetMethod("AddWithoutValidate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var value = "bytes=" + from + "-" + to;
            if (method != null) method.Invoke(request.Headers, new object[] {"Range", value});
            else request.AddRange(from, to);
        }
    }

    public static class SizeExtensions
    {
        public static long Kilobyte(this int count) => count * 1024L;
        public static long Megabyte(this int count) => count * 1024L * 1024L;
        public static long Gigabyte(this int count) => count * 1024L * 1024L * 1024L;
    }

    public static class ControlExtensions
    {
        /// <summary>Places the control on the other one, in its middle.</summary>
        public static void PlaceCenteredOn(this System.Windows.Forms.Control control, System.Windows.Forms.Control other)
        {
            other.Controls.Add(control);
            control.Left = (other.Width - control.Width) / 2;
            control.Top = (other.Height - control.Height) / 2;
        }
    }
}
