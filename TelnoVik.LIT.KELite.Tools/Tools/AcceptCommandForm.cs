// TelnoVik.LIT.KELite.Tools.AcceptCommandForm: a second start of the program hands its command line to the window of
// the program already running. On Windows that went by window messages between processes; Mono on Linux has none
// between processes, so here each accepting window keeps a mailbox folder (under the program's data root) that
// senders drop command files into, and the window reads it on a timer on its own thread.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.KELite.Tools.AcceptCommandForm
{
    /// <summary>The command line handed over: the application name and its arguments.</summary>
    [Serializable]
    public class CommandsArguments
    {
        public CommandsArguments(string appName, string[] args)
        {
            AppName = appName;
            Args = args ?? new string[0];
        }

        public string AppName { get; }
        public string[] Args { get; }

        internal string Serialize() => string.Join("\n", new[] {AppName ?? ""}.Concat(Args.Select(a => a.Replace("\n", " "))));

        internal static CommandsArguments Deserialize(string text)
        {
            var lines = text.Split('\n');
            return new CommandsArguments(lines[0], lines.Skip(1).ToArray());
        }
    }

    internal static class CommandMailboxes
    {
        public static string Root => Path.Combine(ApplicationLocation.Root, "Commands");

        public static string Create()
        {
            var path = Path.Combine(Root, Process.GetCurrentProcess().Id + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static int ProcessIdOf(string mailbox)
        {
            int.TryParse(Path.GetFileName(mailbox).Split('_')[0], out var pid);
            return pid;
        }

        public static bool IsAlive(int pid)
        {
            try
            {
                using (var process = Process.GetProcessById(pid))
                    return !process.HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }

    /// <summary>A window that accepts command lines from other starts of the program.</summary>
    public class AcceptCommandForm : Form
    {
        private readonly Timer timer = new Timer {Interval = 500};
        private string mailbox;

        public AcceptCommandForm()
        {
            timer.Tick += (sender, args) => ReadMailbox();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (DesignMode || mailbox != null) return;
            mailbox = CommandMailboxes.Create();
            timer.Start();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            timer.Stop();
            if (mailbox != null)
            {
                try { Directory.Delete(mailbox, true); } catch (IOException) { }
                mailbox = null;
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>Handles a command line handed over by another start of the program.</summary>
        protected virtual void ProcessCommands(CommandsArguments commandsArguments)
        {
        }

        private void ReadMailbox()
        {
            if (mailbox == null || !Directory.Exists(mailbox)) return;
            foreach (var file in Directory.GetFiles(mailbox, "*.cmd").OrderBy(f => f, StringComparer.Ordinal))
            {
                string text;
                try
                {
                    text = File.ReadAllText(file, Encoding.UTF8);
                    File.Delete(file);
                }
                catch (IOException)
                {
                    continue;
                }
                ProcessCommands(CommandsArguments.Deserialize(text));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Hands a command line to the accepting windows of the other running starts of the program.</summary>
    public class CommandsSender
    {
        public void SendCommandsToMainFormInOtherRSProcesses(string appName, string[] args)
        {
            var root = CommandMailboxes.Root;
            if (!Directory.Exists(root)) return;
            var own = Process.GetCurrentProcess().Id;
            var text = new CommandsArguments(appName, args).Serialize();
            foreach (var mailbox in Directory.GetDirectories(root))
            {
                var pid = CommandMailboxes.ProcessIdOf(mailbox);
                if (pid == own) continue;
                if (!CommandMailboxes.IsAlive(pid))
                {
                    try { Directory.Delete(mailbox, true); } catch (IOException) { }
                    continue;
                }
                var name = DateTime.UtcNow.Ticks.ToString("D20") + "_" + Guid.NewGuid().ToString("N");
                var temp = Path.Combine(mailbox, name + ".tmp");
                File.WriteAllText(temp, text, Encoding.UTF8);
                File.Move(temp, Path.Combine(mailbox, name + ".cmd"));
            }
        }
    }

    /// <summary>
    /// Brings a window of this process to the front (restoring it when minimized); a window not shown yet is left to the
    /// code that shows it (a modal window must not be shown before).
    /// </summary>
    public class WindowActivator
    {
        private readonly IntPtr handle;

        public WindowActivator(IntPtr handle)
        {
            this.handle = handle;
        }

        public void ActivateWindow()
        {
            if (!(Control.FromHandle(handle) is Form form) || !form.Visible) return;
            if (form.WindowState == FormWindowState.Minimized) form.WindowState = FormWindowState.Normal;
            form.BringToFront();
            form.Activate();
        }
    }
}
