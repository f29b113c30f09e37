/*
 * Logs each local drive's name and type to the "Core" log, adding free and total space for drives
 * that are ready. Any failure while enumerating is logged as a warning and the method returns
 * normally.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public class DrivesLogger : IDrivesLogger
    {
        public void TryLog()
        {
            try
            {
                var drives = DriveInfo.GetDrives();
                log.Info(@"Local drives:");

                foreach (var drive in drives)
                {
                    var message = new StringBuilder($"Drive {drive.Name}. Type = {drive.DriveType}.");

                    // Size properties are read only for ready drives, because querying a drive
                    // that is not ready, such as an empty optical drive, throws.
                    if (drive.IsReady)
                    {
                        message.Append($" {drive.TotalFreeSpace / 1.Gigabyte()} GB free, {drive.TotalSize / 1.Gigabyte()} GB total");
                    }
                    else
                    {
                        message.Append(" Not ready");
                    }

                    log.Info(message);
                }
            }
            catch (Exception e)
            {
                log.Warn(@"Could not access local drives.", e);
            }
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
