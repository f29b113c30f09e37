// TelnoVik.LIT.KELite.Tools.DBSettings (+ .Factories, .Services), .DbService and .Security: the database connection
// settings of the desktop program, their defaults, and the password kept in them only in protected form.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.Security;

namespace TelnoVik.LIT.KELite.Tools.DBSettings
{
    public enum ServerTypes
    {
        /// <summary>A database server reached over the network.</summary>
        MsSql,
        /// <summary>A database in a local file.</summary>
        MsSqlce,
        /// <summary>The name the connection check uses for the network server.</summary>
        Ms = MsSql
    }

    /// <summary>Where the program's database is; stored in the program's XML settings.</summary>
    [Serializable]
    public class DbSetting
    {
        public ServerTypes ServerType { get; set; }
        /// <summary>The server (MsSql) or the database file (MsSqlce).</summary>
        public string DataSource { get; set; }
        public string Database { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string UserId { get; set; }
        /// <summary>The password as IDBPasswordService.Encode made it.</summary>
        public string EncodedPassword { get; set; }

        /// <summary>Takes every value of the other setting.</summary>
        public void Update(DbSetting other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            ServerType = other.ServerType;
            DataSource = other.DataSource;
            Database = other.Database;
            IntegratedSecurity = other.IntegratedSecurity;
            UserId = other.UserId;
            EncodedPassword = other.EncodedPassword;
        }

        public DbSetting Clone()
        {
            var copy = new DbSetting();
            copy.Update(this);
            return copy;
        }

        public override string ToString() => ServerType + ": " + DataSource + (string.IsNullOrEmpty(Database) ? "" : "/" + Database);
    }
}

namespace TelnoVik.LIT.KELite.Tools.DBSettings.Factories
{
    /// <summary>Default settings of each server type, pointing into the program's data folder.</summary>
    public class DbSettingFactory
    {
        private readonly IApplicationDataLocation dataLocation;

        public DbSettingFactory(IApplicationDataLocation dataLocation)
        {
            this.dataLocation = dataLocation ?? throw new ArgumentNullException(nameof(dataLocation));
        }

        public DbSetting CreateMsSqlDbSettingFor(ServerTypes serverType)
        {
            switch (serverType)
            {
                case ServerTypes.MsSqlce:
                    return new DbSetting {ServerType = serverType, DataSource = dataLocation.DatabaseFile.GetPath()};
                case ServerTypes.MsSql:
                    return new DbSetting {ServerType = serverType, DataSource = "localhost", Database = "KELite", IntegratedSecurity = true};
                default:
                    throw new ArgumentOutOfRangeException(nameof(serverType), serverType, null);
            }
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.DBSettings.Services
{
    public interface IDBPasswordService
    {
        string Encode(string password);
        string Decode(string encodedPassword);
    }

    /// <summary>Keeps passwords protected for the current user (base64 of the protected bytes).</summary>
    public class DBPasswordService : IDBPasswordService
    {
        private readonly IPasswordStoreService store;

        public DBPasswordService(IPasswordStoreService store)
        {
            this.store = store ?? throw new ArgumentNullException(nameof(store));
        }

        public string Encode(string password) =>
            string.IsNullOrEmpty(password) ? "" : Convert.ToBase64String(store.Protect(Encoding.UTF8.GetBytes(password)));

        public string Decode(string encodedPassword)
        {
            if (string.IsNullOrEmpty(encodedPassword)) return "";
            return Encoding.UTF8.GetString(store.Unprotect(Convert.FromBase64String(encodedPassword)));
        }
    }

    public interface IMSSqlDBDetector
    {
        bool IsSystemDB(string databaseName);
    }

    public class MSSqlDBDetector : IMSSqlDBDetector
    {
        private static readonly string[] systemDatabases = {"master", "model", "msdb", "tempdb", "resource", "distribution"};

        public bool IsSystemDB(string databaseName) =>
            databaseName != null && Array.Exists(systemDatabases, name => string.Equals(name, databaseName.Trim(), StringComparison.OrdinalIgnoreCase));
    }
}

namespace TelnoVik.LIT.KELite.Tools.Security
{
    public interface IPasswordStoreService
    {
        byte[] Protect(byte[] data);
        byte[] Unprotect(byte[] data);
    }

    /// <summary>Data protection of the current user (DPAPI on Windows; Mono keeps the user's key under ~/.config/.mono).</summary>
    public class PasswordStoreService : IPasswordStoreService
    {
        private static readonly byte[] entropy = Encoding.ASCII.GetBytes("KELite.DbSettings");

        public byte[] Protect(byte[] data) => ProtectedData.Protect(data, entropy, DataProtectionScope.CurrentUser);
        public byte[] Unprotect(byte[] data) => ProtectedData.Unprotect(data, entropy, DataProtectionScope.CurrentUser);
    }
}

namespace TelnoVik.LIT.KELite.Tools.DbService
{
    /// <summary>The program's database server: whether its database exists, creating it empty.</summary>
    public interface IDbService
    {
        bool HasDatabase();
        /// <summary>Creates the database without tables when it is missing and confirmCreate agrees.</summary>
        void CreateDbEmptyIfNotExists(Func<bool> confirmCreate);
    }
}
