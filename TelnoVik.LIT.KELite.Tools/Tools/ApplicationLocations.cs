// TelnoVik.LIT.KELite.Tools.ApplicationLocations: where the desktop program keeps its settings, data and logs. The root is
// the user's application-data folder (%APPDATA% on Windows, ~/.config under Mono) + "KELite"; the environment variable
// KELITE_HOME points it elsewhere.
using System;
using System.IO;

namespace TelnoVik.LIT.KELite.Tools.ApplicationLocations
{
    /// <summary>A file or folder of the program, made on demand.</summary>
    public class ApplicationPath
    {
        /// <summary>
        /// The function is called again by every GetPath and ToString, so the path is worked out on
        /// each use rather than fixed at construction; every location class here passes a lambda
        /// over the root string it was built with.
        /// </summary>
        private readonly Func<string> getPath;
        /// <summary>
        /// True when the path is itself a folder; false when it names a file, in which case only
        /// the file's containing folder is created.
        /// </summary>
        private readonly bool isDirectory;

        public ApplicationPath(Func<string> getPath, bool isDirectory)
        {
            this.getPath = getPath;
            this.isDirectory = isDirectory;
        }

        /// <summary>The full path; the folder (or the file's folder) exists afterwards.</summary>
        public string GetPath()
        {
            // Directory.CreateDirectory does nothing for a folder that already exists, so repeated
            // calls are harmless; the file itself is never created here, only its folder.
            var path = getPath();
            Directory.CreateDirectory(isDirectory ? path : Path.GetDirectoryName(path));
            return path;
        }

        /// <summary>
        /// Unlike GetPath this touches no disk, so it can show a path that does not exist yet.
        /// </summary>
        public override string ToString() => getPath();
    }

    public interface IApplicationConfigurationLocation
    {
        ApplicationPath RootDirectory { get; }
        ApplicationPath ReportsSenderExeSettingFile { get; }
        ApplicationPath ReportsSenderExeFormsFile { get; }
        ApplicationPath PrintSettingFile { get; }
        ApplicationPath ExportSettingFile { get; }
        ApplicationPath AutomationSettingFile { get; }
        ApplicationPath CoreSettingFile { get; }
    }

    public interface IApplicationDataLocation
    {
        ApplicationPath RootDirectory { get; }
        ApplicationPath DatabaseFile { get; }
        ApplicationPath FileStorageDirectory { get; }
    }

    public interface IApplicationLogsLocation
    {
        ApplicationPath RootDirectory { get; }
    }

    public class ApplicationConfigurationLocation : IApplicationConfigurationLocation
    {
        private readonly string root;

        public ApplicationConfigurationLocation(string root)
        {
            this.root = root;
        }

        /// <summary>
        /// For a root of ".../KELite/Config", PrintSettingFile gives
        /// ".../KELite/Config/Print.settings.xml".
        /// </summary>
        private ApplicationPath FileIn(string name) => new ApplicationPath(() => Path.Combine(root, name), false);

        /// <summary>
        /// Each access builds a new ApplicationPath, so callers never share an instance.
        /// </summary>
        public ApplicationPath RootDirectory => new ApplicationPath(() => root, true);
        public ApplicationPath ReportsSenderExeSettingFile => FileIn("ReportsSender.settings.xml");
        public ApplicationPath ReportsSenderExeFormsFile => FileIn("ReportsSender.forms.xml");
        public ApplicationPath PrintSettingFile => FileIn("Print.settings.xml");
        public ApplicationPath ExportSettingFile => FileIn("Export.settings.xml");
        public ApplicationPath AutomationSettingFile => FileIn("Automation.settings.xml");
        public ApplicationPath CoreSettingFile => FileIn("KELiteCore.settings.xml");
    }

    public class ApplicationDataLocation : IApplicationDataLocation
    {
        private readonly string root;

        public ApplicationDataLocation(string root)
        {
            this.root = root;
        }

        public ApplicationPath RootDirectory => new ApplicationPath(() => root, true);
        public ApplicationPath DatabaseFile => new ApplicationPath(() => Path.Combine(root, "KELite.sdf"), false);
        /// <summary>
        /// Marked as a folder, so GetPath creates "Files" itself, while DatabaseFile above only
        /// gets its folder created.
        /// </summary>
        public ApplicationPath FileStorageDirectory => new ApplicationPath(() => Path.Combine(root, "Files"), true);
    }

    public class ApplicationLogsLocation : IApplicationLogsLocation
    {
        private readonly string root;

        public ApplicationLogsLocation(string root)
        {
            this.root = root;
        }

        public ApplicationPath RootDirectory => new ApplicationPath(() => root, true);
    }

    public static class ApplicationLocation
    {
        public static string Root
        {
            get
            {
                // An empty KELITE_HOME counts as unset, so the default under the user's
                // application-data folder is used.
                var overridden = Environment.GetEnvironmentVariable("KELITE_HOME");
                return !string.IsNullOrEmpty(overridden)
                    ? overridden
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "KELite");
            }
        }

        /// <summary>
        /// Root is read again on every access of these three properties, so locations fetched later
        /// follow the variable's current value; with KELITE_HOME set to /srv/ke, configuration goes
        /// to /srv/ke/Config, data to /srv/ke/Data and logs to /srv/ke/Logs.
        /// </summary>
        public static IApplicationConfigurationLocation ConfigurationLocation => new ApplicationConfigurationLocation(Path.Combine(Root, "Config"));
        public static IApplicationDataLocation DataDefaultLocation => new ApplicationDataLocation(Path.Combine(Root, "Data"));
        public static IApplicationLogsLocation LogsLocation => new ApplicationLogsLocation(Path.Combine(Root, "Logs"));
    }
}
