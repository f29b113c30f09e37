using System;
using System.IO;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.DBSettings;

namespace TelnoVik.LIT.KELite.Core.Service.DatabaseService
{
    /// <summary>
    /// Where the documents' files of a database are kept: beside a local database file, in a folder of its own
    /// name; for a server database, in the program's data folder under the server and database names. A database
    /// that is still to be created gets a folder no other database has used.
    /// </summary>
    public class FileStorageLocationProvider
    {
        public string Get(DbSetting setting, Func<bool> databaseIsNew)
        {
            if (setting == null) throw new ArgumentNullException(nameof(setting));
            var location = setting.ServerType == ServerTypes.MsSqlce
                               ? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(setting.DataSource)) ?? "", Path.GetFileNameWithoutExtension(setting.DataSource) + ".files")
                               : Path.Combine(ApplicationLocation.DataDefaultLocation.FileStorageDirectory.ToString(), SafeName(setting.DataSource) + "_" + SafeName(setting.Database));
            if (databaseIsNew())
            {
                var unused = location;
                for (var number = 1; Directory.Exists(unused) && Directory.GetFileSystemEntries(unused).Length > 0; number++)
                    unused = location + "_" + number;
                location = unused;
            }
            return location;
        }

        private static string SafeName(string name)
        {
            var safe = name ?? "";
            foreach (var invalid in Path.GetInvalidFileNameChars())
                safe = safe.Replace(invalid, '_');
            return safe;
        }
    }
}
