// TelnoVik.LIT.KELite.Core.DBSizeState: how full the program's database is, and the embargo on what makes it grow.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.DBSettings;

namespace TelnoVik.LIT.KELite.Core.DBSizeState
{
    public enum DBSizeState
    {
        /// <summary>Far from the limit of its kind of database (or a kind without a limit).</summary>
        NotExceeded,
        /// <summary>Past <see cref="DBState.NearLimitShare"/> of the limit: time to archive or move the database.</summary>
        NearLimit,
        /// <summary>Past <see cref="DBState.ExceededShare"/> of the limit: nothing that makes it grow may run.</summary>
        Exceeded
    }

    /// <summary>The database's size against the limit of its kind of database.</summary>
    public class DBState
    {
        public const double NearLimitShare = 0.8;
        public const double ExceededShare = 0.95;

        /// <param name="sizeInBytes">What the database takes now.</param>
        /// <param name="limitInBytes">The most its kind of database can hold; null when there is no limit.</param>
        public DBState(long sizeInBytes, long? limitInBytes)
        {
            if (sizeInBytes < 0) throw new ArgumentOutOfRangeException(nameof(sizeInBytes));
            if (limitInBytes <= 0) throw new ArgumentOutOfRangeException(nameof(limitInBytes));
            SizeInBytes = sizeInBytes;
            LimitInBytes = limitInBytes;
            Size = limitInBytes == null ? DBSizeState.NotExceeded
                   : sizeInBytes >= limitInBytes.Value * ExceededShare ? DBSizeState.Exceeded
                   : sizeInBytes >= limitInBytes.Value * NearLimitShare ? DBSizeState.NearLimit
                   : DBSizeState.NotExceeded;
        }

        public DBSizeState Size { get; }
        public long SizeInBytes { get; }
        public long? LimitInBytes { get; }

        /// <summary>The state and the limit it is of (the key under which the user hides its notice): "NearLimit/4096 MB".</summary>
        public override string ToString() =>
            Size + (LimitInBytes == null ? "" : "/" + (LimitInBytes.Value / (1024 * 1024)).ToString(CultureInfo.InvariantCulture) + " MB");
    }

    public interface IDBStateDetector
    {
        /// <summary>The state of the database the core's settings name, measured now.</summary>
        DBState GetCurrentState();
    }

    /// <summary>
    /// Measures the database of the core's settings: a local database file by its length (the limit of a local database
    /// file, 4 GB); a database on a network server by its files as the server counts them (the limit of the server's
    /// free edition, 10 GB; no limit on the other editions).
    /// </summary>
    public class DBStateDetector : IDBStateDetector
    {
        public const long LocalFileLimitInBytes = 4L * 1024 * 1024 * 1024;
        public const long FreeServerEditionLimitInBytes = 10L * 1024 * 1024 * 1024;
        /// <summary>SERVERPROPERTY('EngineEdition') of the server's free edition.</summary>
        private const int FreeServerEngineEdition = 4;

        private readonly IKELiteCoreSettingsProvider settingsProvider;

        public DBStateDetector(IKELiteCoreSettingsProvider settingsProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public DBState GetCurrentState()
        {
            var sqlService = new DbServiceFactory().CreateSqlService(settingsProvider.Settings.MsSqlDbSetting);
            if (sqlService is SqliteSqlService localFile)
                return new DBState(File.Exists(localFile.FilePath) ? new FileInfo(localFile.FilePath).Length : 0, LocalFileLimitInBytes);
            if (!sqlService.HasDatabase())
                return new DBState(0, null);
            var size = Convert.ToInt64(Single(sqlService.Query("select sum(cast(size as bigint)) * 8192 from sys.database_files")));
            var edition = Convert.ToInt32(Single(sqlService.Query("select cast(serverproperty('EngineEdition') as int)")));
            return new DBState(size, edition == FreeServerEngineEdition ? FreeServerEditionLimitInBytes : (long?)null);
        }

        private static object Single(List<object[]> rows) => rows.Count == 0 || rows[0][0] is DBNull ? 0 : rows[0][0];
    }

    public interface IEmbargoDetector
    {
        /// <summary>The database is full: what makes it grow (adding, receiving, sending) must not run.</summary>
        bool InEmbargoMode { get; }
    }

    /// <summary>The embargo while the database's state is <see cref="DBSizeState.Exceeded"/>, measured at most once a minute.</summary>
    public class EmbargoDetector : IEmbargoDetector
    {
        private static readonly TimeSpan measuredFor = TimeSpan.FromMinutes(1);
        private readonly IDBStateDetector dbStateDetector;
        private readonly object locker = new object();
        private DateTime measuredAt = DateTime.MinValue;
        private bool inEmbargoMode;

        public EmbargoDetector(IDBStateDetector dbStateDetector)
        {
            this.dbStateDetector = dbStateDetector ?? throw new ArgumentNullException(nameof(dbStateDetector));
        }

        public bool InEmbargoMode
        {
            get
            {
                lock (locker)
                {
                    var now = DateTime.UtcNow;
                    if (now - measuredAt >= measuredFor)
                    {
                        inEmbargoMode = dbStateDetector.GetCurrentState().Size == DBSizeState.Exceeded;
                        measuredAt = now;
                    }
                    return inEmbargoMode;
                }
            }
        }
    }
}
