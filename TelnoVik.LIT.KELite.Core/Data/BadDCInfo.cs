using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A docflow the program could not receive, with the transactions (documents) that failed.</summary>
    public interface IBadDCInfo
    {
        IList<IBadTransactionInfo> BadTransactionInfos { get; }
    }

    /// <summary>A document of a docflow that could not be received: which transaction, when, and why.</summary>
    public interface IBadTransactionInfo
    {
        /// <summary>The transaction's type (its URN).</summary>
        string TransactionName { get; }
        Guid PackageId { get; }
        /// <summary>When the document was made on the service (UTC).</summary>
        DateTime PackageDateTime { get; }
        /// <summary>When receiving it was last tried (UTC).</summary>
        DateTime AttemptTime { get; }
        string ExceptionType { get; }
        string ExceptionMessage { get; }
        /// <summary>The failure's technical details.</summary>
        string ExceptionData { get; }
        /// <summary>What the document is, in the user's words.</summary>
        string GetTransactionUserName();
    }

    /// <summary>The kind of report of a docflow as its package marks it: the docflow type and its name for the user.</summary>
    public class PackageInfoTypeMark
    {
        public virtual string DCType { get; set; }
        public virtual string Text { get; set; }

        public override string ToString() => Text;
    }

    /// <summary>A persisted docflow that could not be received (table BadDCInfos).</summary>
    public class BadDCInfo : IBadDCInfo
    {
        public BadDCInfo()
        {
            Id = Guid.NewGuid();
            PackageInfoTypeMark = new PackageInfoTypeMark();
            Transactions = new List<BadTransactionInfo>();
        }

        public virtual Guid Id { get; protected set; }
        public virtual Account Account { get; set; }
        /// <summary>The organization's id on the service.</summary>
        public virtual Guid OrgId { get; set; }
        /// <summary>The docflow's id on the service.</summary>
        public virtual Guid DocumentCirculationId { get; set; }
        public virtual PackageInfoTypeMark PackageInfoTypeMark { get; set; }
        public virtual IList<BadTransactionInfo> Transactions { get; protected set; }
        /// <summary>The form versions of the docflow's reports, as kept: the numbers separated by commas.</summary>
        public virtual string GfvList { get; set; }

        /// <summary>The form versions of the docflow's reports (as its description on the service gave them).</summary>
        public virtual int[] Gfvs
        {
            get => string.IsNullOrEmpty(GfvList) ? new int[0] : GfvList.Split(',').Select(int.Parse).ToArray();
            set => GfvList = value == null || value.Length == 0 ? null : string.Join(",", value);
        }

        public virtual IList<IBadTransactionInfo> BadTransactionInfos => Transactions.Cast<IBadTransactionInfo>().ToList();

        public virtual void AddTransaction(BadTransactionInfo transaction)
        {
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));
            transaction.BadDCInfo = this;
            Transactions.Add(transaction);
        }
    }

    /// <summary>A persisted transaction that could not be received (table BadTransactionInfos).</summary>
    public class BadTransactionInfo : IBadTransactionInfo
    {
        public BadTransactionInfo()
        {
            Id = Guid.NewGuid();
        }

        public virtual Guid Id { get; protected set; }
        public virtual BadDCInfo BadDCInfo { get; set; }
        public virtual string TransactionName { get; set; }
        /// <summary>The document's kind in the user's words; the transaction's type when the service gave none.</summary>
        public virtual string TransactionUserName { get; set; }
        public virtual Guid PackageId { get; set; }
        public virtual DateTime PackageDateTime { get; set; }
        public virtual DateTime AttemptTime { get; set; }
        public virtual string ExceptionType { get; set; }
        public virtual string ExceptionMessage { get; set; }
        public virtual string ExceptionData { get; set; }

        public virtual string GetTransactionUserName() => string.IsNullOrEmpty(TransactionUserName) ? TransactionName : TransactionUserName;
    }

    /// <summary>The place of a document of a docflow that has not been received, shown in its docflow.</summary>
    public class UnreceivedDocument : TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.DocumentStub
    {
        public virtual BadTransactionInfo BadTransactionInfo { get; set; }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations
{
    /// <summary>A document that a docflow expects and has not got yet: shown in its place, with its signatures to come.</summary>
    public class DocumentStub : Document
    {
        public DocumentStub()
        {
            IsExportable = false;
        }
    }
}
