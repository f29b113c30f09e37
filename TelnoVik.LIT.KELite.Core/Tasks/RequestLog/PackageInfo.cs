// TelnoVik.LIT.KELite.Core.Tasks.RequestLog: the packages (transactions) of docflows that the service has for an account,
// as a request of the log lists them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.KELite.Core.Tasks.RequestLog
{
    /// <summary>One package of a docflow on the service.</summary>
    public class PackageInfo
    {
        public PackageInfo(string dcType, Guid organizationId, Guid dcId, Guid packageId, string transactionType, DateTime packageDateTime, bool isCriticalTransaction)
        {
            DCType = dcType;
            OrganizationId = organizationId;
            DCId = dcId;
            PackageId = packageId;
            TransactionType = transactionType;
            PackageDateTime = packageDateTime;
            IsCriticalTransaction = isCriticalTransaction;
        }

        /// <summary>The docflow's type as the service names it.</summary>
        public string DCType { get; }
        public Guid OrganizationId { get; }
        /// <summary>The docflow's id on the service.</summary>
        public Guid DCId { get; }
        public Guid PackageId { get; }
        /// <summary>The transaction's type (its URN).</summary>
        public string TransactionType { get; }
        /// <summary>When the service made the package (UTC).</summary>
        public DateTime PackageDateTime { get; }
        /// <summary>A package the docflow's status rests on: when it can't be received, the docflow is shown as not received.</summary>
        public bool IsCriticalTransaction { get; }
    }

    /// <summary>The packages of one docflow.</summary>
    public class PackageInfoGroup
    {
        public PackageInfoGroup(IEnumerable<PackageInfo> packageInfos)
        {
            PackageInfos = packageInfos?.OrderBy(info => info.PackageDateTime).ToList() ?? throw new ArgumentNullException(nameof(packageInfos));
        }

        public IList<PackageInfo> PackageInfos { get; }
    }

    /// <summary>The packages of a log, grouped by docflow, the earliest first.</summary>
    public class PackageInfoList
    {
        public PackageInfoList(IEnumerable<PackageInfo> packageInfos)
        {
            if (packageInfos == null) throw new ArgumentNullException(nameof(packageInfos));
            Groups = packageInfos.GroupBy(info => info.DCId)
                                 .Select(group => new PackageInfoGroup(group))
                                 .OrderBy(group => group.PackageInfos[0].PackageDateTime)
                                 .ToList();
        }

        public IList<PackageInfoGroup> Groups { get; }
    }
}
