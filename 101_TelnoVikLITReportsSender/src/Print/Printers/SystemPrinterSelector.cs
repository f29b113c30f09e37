/*
 * Temporarily changes the Windows default printer through WMI. The constructor records the current
 * default, and SetPrinter switches to the requested printer unless it already is the default.
 * Dispose switches back and ignores any failure, so the object is meant to wrap a print call in a
 * using block, as HtmlPrinter does.
 */
using System;
using System.Linq;
using System.Management;
using log4net;

namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    internal class SystemPrinterSelector : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly string defaultPrinterName;

        public SystemPrinterSelector()
        {
            defaultPrinterName = new PrintersProvider(log).GetDefault();
        }

        public void Dispose()
        {
            try
            {
                SetPrinterInternal(defaultPrinterName);
            }
            catch
            {
            }
        }

        public void SetPrinter(string printerName)
        {
            if (defaultPrinterName == printerName)
                return;
            SetPrinterInternal(printerName);
        }

        private void SetPrinterInternal(string printerName)
        {
            using (var printerPath = GetPrinterManagementObject(printerName))
            {
                // A printer missing from WMI and a failing SetDefaultPrinter call both surface as
                // a SystemPrinterSelectorException that carries the printer name.
                if (printerPath == null)
                    throw new SystemPrinterSelectorException(printerName);
                try
                {
                    printerPath.InvokeMethod("SetDefaultPrinter", null, null);
                }
                catch (Exception)
                {
                    throw new SystemPrinterSelectorException(printerName);
                }
            }
        }

        private static ManagementObject GetPrinterManagementObject(string printerName)
        {
            var printerSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");
            var deviceID = "Win32_Printer.DeviceID=\"" + printerName + "\"";
            // WMI relative paths escape backslashes, so a network name such as \\srv\p is also
            // tried as \\\\srv\\p; names without backslashes need only one form.
            var possiblePrinterPathSuffixes = deviceID.Contains(@"\")
                                                  ? new[] {deviceID, deviceID.Replace(@"\", @"\\")}
                                                  : new[] {deviceID};
            // Picks the first printer whose relative path ends with either form.
            var fittingPrinter = printerSearcher
                                 .Get()
                                 .OfType<ManagementObject>()
                                 .FirstOrDefault(result => possiblePrinterPathSuffixes.Any(suffix => result.Path.RelativePath.EndsWith(suffix)));
            return fittingPrinter;
        }
    }
}
