using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using log4net;
using TelnoVik.LIT.KELite.Tools.PDF;
using File = TelnoVik.LIT.Core.File;

namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    /// <summary>
    /// Prints PDF files on a named printer without showing them: through Acrobat Reader's silent print ("/t file
    /// printer") where the reader is Acrobat, otherwise (a Linux reader, which has no silent print) through the
    /// system's print spooler ("lp -d printer file"). Acrobat stays open after printing, so the readers started
    /// are closed when the printer is disposed.
    /// </summary>
    public sealed class AcrobatReaderDocumentPrinter : IDisposable
    {
        private const int PrintTimeoutMilliseconds = 60000;
        private static readonly ILog log = LogManager.GetLogger("Core");

        public AcrobatReaderDocumentPrinter([NotNull] IAcrobatReader acrobatReader)
        {
            this.acrobatReader = acrobatReader ?? throw new ArgumentNullException(nameof(acrobatReader));
        }

        /// <summary>Sends the file to the printer; throws when it cannot be printed.</summary>
        public void Print([NotNull] File file, [NotNull] string printerName)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            if (!file.Exists)
                throw new FileNotFoundException("Нет файла для печати", file.FullPath);
            if (IsAcrobat)
            {
                log.Info($"Printing '{file.FullPath}' on '{printerName}' with '{acrobatReader.ExecutablePath}'");
                var reader = Process.Start(new ProcessStartInfo(acrobatReader.ExecutablePath, $"/t \"{file.FullPath}\" \"{printerName}\"")
                    {
                        UseShellExecute = false,
                        CreateNoWindow = true
                    });
                if (reader == null)
                    throw new InvalidOperationException("Не удалось запустить " + acrobatReader.ExecutablePath);
                startedReaders.Add(reader);
                // Acrobat sends the file to the spooler and stays; waiting for its idle state is the only sign given.
                reader.WaitForInputIdle(PrintTimeoutMilliseconds);
                return;
            }
            log.Info($"Printing '{file.FullPath}' on '{printerName}' through the spooler");
            using (var spooler = Process.Start(new ProcessStartInfo("lp", $"-d \"{printerName}\" \"{file.FullPath}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true
                }))
            {
                if (spooler == null)
                    throw new InvalidOperationException("Не удалось запустить печать");
                var errors = spooler.StandardError.ReadToEnd();
                if (!spooler.WaitForExit(PrintTimeoutMilliseconds))
                    throw new TimeoutException("Печать не завершилась за отведённое время: " + file.Name);
                if (spooler.ExitCode != 0)
                    throw new InvalidOperationException($"Не удалось напечатать {file.Name}: {errors.Trim()}");
            }
        }

        public void Dispose()
        {
            foreach (var reader in startedReaders)
            {
                try
                {
                    if (!reader.HasExited)
                        reader.Kill();
                }
                catch (InvalidOperationException e)
                {
                    // It ended between the check and the kill.
                    log.Debug("The reader has already ended", e);
                }
                finally
                {
                    reader.Dispose();
                }
            }
            startedReaders.Clear();
        }

        private bool IsAcrobat =>
            acrobatReader.IsInstalled &&
            Path.GetFileNameWithoutExtension(acrobatReader.ExecutablePath).StartsWith("Acro", StringComparison.OrdinalIgnoreCase);

        private readonly IAcrobatReader acrobatReader;
        private readonly List<Process> startedReaders = new List<Process>();
    }
}
