// TelnoVik.LIT.KELite.Tools.Log4Net (+ .Loggers) and .Assemblies.Resolving: logging set-up of the desktop program
// (log4net) and loading of its assemblies from the program's folder tree.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.KELite.Tools.Log4Net
{
    /// <summary>
    /// Configures log4net once: from "log4net.config" beside the program when there is one, else from a "log4net.config"
    /// resource of the given assembly, else a daily-rolling text log in the program's logs folder.
    /// </summary>
    public class Log4netInitializer
    {
        /// <summary>
        /// The lock and flag are static, so every instance shares them; only the first instance
        /// configures, and later ones return at once even when they pass another assembly.
        /// </summary>
        private static readonly object sync = new object();
        private static bool initialized;

        public Log4netInitializer(Assembly configAssembly)
        {
            lock (sync)
            {
                if (initialized) return;
                // Null configAssembly uses this assembly's repository; the resource search below
                // then finds nothing, so only the file or the default applies.
                var repository = LogManager.GetRepository(configAssembly ?? Assembly.GetExecutingAssembly());
                var file = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config"));
                // The first manifest resource whose name ends in "log4net.config", compared
                // ignoring case, is used.
                var resource = configAssembly?.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("log4net.config", StringComparison.OrdinalIgnoreCase));
                // A file beside the program wins over the resource and is watched, so edits to it
                // take effect without a restart; the resource is read once.
                if (file.Exists)
                    XmlConfigurator.ConfigureAndWatch(repository, file);
                else if (resource != null)
                    using (var stream = configAssembly.GetManifestResourceStream(resource))
                        XmlConfigurator.Configure(repository, stream);
                else
                    ConfigureDefault((Hierarchy)repository);
                // The flag is set only after configuration finishes, so if it throws, the next
                // instance tries again.
                initialized = true;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the repository is not a log4net Hierarchy.
        /// </summary>
        private static void ConfigureDefault(Hierarchy hierarchy)
        {
            var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
            // log4net applies the set properties only on ActivateOptions, so the layout and
            // appender must be activated before use.
            layout.ActivateOptions();
            // When the date changes the file rolls to a name built from DatePattern. MinimalLock
            // holds the file only while writing, so other processes can open it between writes.
            var appender = new RollingFileAppender
            {
                File = Path.Combine(ApplicationLocation.LogsLocation.RootDirectory.GetPath(), "log.txt"),
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Date,
                DatePattern = "'.'yyyy-MM-dd'.txt'",
                Layout = layout,
                LockingModel = new FileAppender.MinimalLock()
            };
            appender.ActivateOptions();
            hierarchy.Root.AddAppender(appender);
            // Messages below Info, such as Debug, are dropped.
            hierarchy.Root.Level = log4net.Core.Level.Info;
            // Marks the repository as configured, as XmlConfigurator does for the other two
            // branches.
            hierarchy.Configured = true;
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Log4Net.Loggers
{
    /// <summary>The root logger of the program's log.</summary>
    public interface IRootLogger
    {
        void Info(string message);
        void Warn(string message, Exception exception = null);
        void Error(string message, Exception exception = null);
        void Error(Exception exception);
    }

    public class RootLogger : IRootLogger
    {
        /// <summary>
        /// A logger named "Root", not log4net's own root logger; it has no appenders of its own and
        /// takes the root's level and appenders by inheritance.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger("Root");

        public void Info(string message) => log.Info(message);
        public void Warn(string message, Exception exception = null) => log.Warn(message, exception);
        public void Error(string message, Exception exception = null) => log.Error(message, exception);
        /// <summary>
        /// The exception's message becomes the log message; a null exception logs a null message
        /// with no exception.
        /// </summary>
        public void Error(Exception exception) => log.Error(exception?.Message, exception);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Assemblies.Resolving
{
    /// <summary>Finds assemblies the runtime cannot find in the program's folder and its subfolders.</summary>
    public static class AssemblyResolver
    {
        /// <summary>
        /// Results are cached by simple name, ignoring case; a null result is cached too, so a name
        /// not found once is not searched for again.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Assembly> loaded = new ConcurrentDictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        private static int initialized;

        public static void Initialize()
        {
            // Exchange returns the old value, so on any thread only the first call attaches the
            // handler.
            if (System.Threading.Interlocked.Exchange(ref initialized, 1) == 1) return;
            // Only the simple name is used, so the version, culture and public key asked for are
            // ignored.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => Resolve(new AssemblyName(args.Name).Name);
        }

        /// <summary>
        /// Under concurrent calls GetOrAdd may run the factory more than once for a name, but only
        /// one result is stored and returned.
        /// </summary>
        private static Assembly Resolve(string name) =>
            loaded.GetOrAdd(name, n =>
            {
                // Searches the base directory and every subfolder for "<name>.dll" and takes the
                // first file the enumeration yields; .exe files are not searched.
                var path = Directory.EnumerateFiles(AppDomain.CurrentDomain.BaseDirectory, n + ".dll", SearchOption.AllDirectories).FirstOrDefault();
                return path == null ? null : Assembly.LoadFrom(path);
            });
    }
}
