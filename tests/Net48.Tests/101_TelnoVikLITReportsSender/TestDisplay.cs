using System;
using System.Diagnostics;

namespace Tests.ReportsSender
{
    /// <summary>
    /// The X display the windows of the Reports sender need under Mono: the one the tests were started with (DISPLAY,
    /// as under xvfb-run), otherwise an Xvfb started once for the test run and stopped when it ends.
    /// </summary>
    public static class TestDisplay
    {
        private static readonly object locker = new object();
        private static Process server;

        public static void Ensure()
        {
            lock (locker)
            {
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                    return;
                // Xvfb picks a free display and writes its number to the descriptor given, once it takes clients.
                server = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1280x1024x24 -nolisten tcp")
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    });
                if (server == null)
                    throw new InvalidOperationException("Xvfb did not start");
                server.ErrorDataReceived += (sender, args) => { };
                server.BeginErrorReadLine();
                var display = server.StandardOutput.ReadLine();
                if (string.IsNullOrEmpty(display))
                    throw new InvalidOperationException("Xvfb gave no display");
                Environment.SetEnvironmentVariable("DISPLAY", ":" + display.Trim());
                AppDomain.CurrentDomain.ProcessExit += (sender, args) => Stop();
                AppDomain.CurrentDomain.DomainUnload += (sender, args) => Stop();
            }
        }

        private static void Stop()
        {
            lock (locker)
            {
                if (server == null)
                    return;
                try
                {
                    if (!server.HasExited)
                        server.Kill();
                }
                catch (InvalidOperationException)
                {
                    // It ended between the check and the kill.
                }
                server.Dispose();
                server = null;
            }
        }
    }
}
