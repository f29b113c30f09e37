// TelnoVik.LIT.KELite.Tools.ProcessWrapper: runs programs and opens files with the program the system assigns to them
// (the Windows shell there; here, on Mono under Linux, the system's opener xdg-open).
using System;
using System.Diagnostics;
using System.IO;
using TelnoVik.LIT.KELite.Tools.Browsers;

namespace TelnoVik.LIT.KELite.Tools.ProcessWrapper
{
    /// <summary>A program by its path, started with arguments.</summary>
    public class ProcessWrapper
    {
        public ProcessWrapper(string executablePath)
        {
            ExecutablePath = executablePath ?? throw new ArgumentNullException(nameof(executablePath));
        }

        public string ExecutablePath { get; }

        /// <summary>Starts the program; with wait, waits for it and returns its exit code (otherwise 0).</summary>
        public int Run(string arguments, bool wait)
        {
            using (var process = Process.Start(new ProcessStartInfo(ExecutablePath, arguments ?? "") {UseShellExecute = false}))
            {
                if (process == null) throw new InvalidOperationException("Cannot start " + ExecutablePath);
                if (!wait) return 0;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>Runs the program to its end and returns what it wrote to standard output.</summary>
        public string RunAndReadOutput(string arguments)
        {
            var info = new ProcessStartInfo(ExecutablePath, arguments ?? "") {UseShellExecute = false, RedirectStandardOutput = true};
            using (var process = Process.Start(info))
            {
                if (process == null) throw new InvalidOperationException("Cannot start " + ExecutablePath);
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }

    /// <summary>Files opened with their associated program.</summary>
    public static class CommandShellWrapper
    {
        /// <summary>Opens the file (or folder, or link) with the program the system assigns to it.</summary>
        public static void Open(string path)
        {
            using (Process.Start(Browser.CreateStartInfo(path)))
            {
            }
        }

        /// <summary>Writes the file into a fresh temporary folder under the given name and returns it.</summary>
        public static TelnoVik.LIT.Core.File SaveTemporaryFile(string fileName, Action<string> save)
        {
            var directory = Path.Combine(Path.GetTempPath(), "KELite", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var path = Path.Combine(directory, TelnoVik.LIT.Core.Tools.PathTools.MakeValidFileName(fileName));
            save(path);
            return new TelnoVik.LIT.Core.File(path);
        }

        public static TelnoVik.LIT.Core.File SaveTemporaryFile(string fileName, byte[] content) =>
            SaveTemporaryFile(fileName, path => File.WriteAllBytes(path, content));

        public static TelnoVik.LIT.Core.File OpenTemporaryFile(string fileName, Action<string> save)
        {
            var file = SaveTemporaryFile(fileName, save);
            Open(file.FullPath);
            return file;
        }

        public static TelnoVik.LIT.Core.File OpenTemporaryFile(string fileName, byte[] content) =>
            OpenTemporaryFile(fileName, path => File.WriteAllBytes(path, content));
    }
}
