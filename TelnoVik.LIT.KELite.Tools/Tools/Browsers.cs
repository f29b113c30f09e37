// TelnoVik.LIT.KELite.Tools.Browsers: opens links in the user's browser. On Windows the shell opens the URL; here
// (Mono on Linux) the system's opener xdg-open does it.
using System;
using System.Diagnostics;
using log4net;

namespace TelnoVik.LIT.KELite.Tools.Browsers
{
    public interface IBrowser
    {
        /// <summary>Opens the address in the default browser; false (and a log entry) when that failed.</summary>
        bool TryOpen(string url);
        bool TryOpen(Uri url);
    }

    public class Browser : IBrowser
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Browser));

        public bool TryOpen(Uri url) => url != null && TryOpen(url.ToString());

        public bool TryOpen(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;
            try
            {
                Process.Start(CreateStartInfo(url))?.Dispose();
                return true;
            }
            catch (Exception e)
            {
                log.Warn("Cannot open " + url, e);
                return false;
            }
        }

        internal static ProcessStartInfo CreateStartInfo(string target)
        {
            var windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            return windows
                ? new ProcessStartInfo(target) {UseShellExecute = true}
                : new ProcessStartInfo("xdg-open", "\"" + target.Replace("\"", "\\\"") + "\"") {UseShellExecute = false};
        }
    }
}
