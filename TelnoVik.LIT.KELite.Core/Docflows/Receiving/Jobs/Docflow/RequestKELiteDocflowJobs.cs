// TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow: the job that receives one docflow of the service: it reads
// the docflow through the KELite API, and the core of its kind writes its new documents into the docflow of the database
// (moving its status). A docflow that can't be received is kept as a bad docflow (with the places of its critical
// documents shown in the docflow) until receiving it succeeds or the user removes it.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Docflows.Models.Types;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Transport;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow
{
    /// <summary>Receives one docflow of the service; its result is the docflow of the database.</summary>
    public abstract class RequestKELiteDocflowJobBase : Job
    {
        /// <summary>
        /// The type string must be one KELiteDocflowTypes maps to a DCType, so a job for an unknown
        /// kind fails when it is built, before any request is made; the false passed to the base is
        /// the same flag the list jobs pass as isAutomatic.
        /// </summary>
        protected RequestKELiteDocflowJobBase(IAccount account, Guid organizationId, string docflowType, Guid docflowId, Guid metricsEventId)
            : base(account ?? throw new ArgumentNullException(nameof(account)), false)
        {
            DocflowType = docflowType ?? throw new ArgumentNullException(nameof(docflowType));
            DCType = KELiteDocflowTypes.FindDCType(docflowType) ?? throw new ArgumentException("Неизвестный тип документооборота " + docflowType, nameof(docflowType));
            OrganizationId = organizationId;
            DocflowId = docflowId;
            MetricsEventId = metricsEventId;
        }

        public string DocflowType { get; }
        public DCType DCType { get; }
        public Guid OrganizationId { get; }
        /// <summary>The docflow's id on the service.</summary>
        public Guid DocflowId { get; }
        public Guid MetricsEventId { get; }

        /// <summary>
        /// Order matters: the docflow is read and a core of its DCType found before
        /// BeginProcessing, then receiving, placeholder removal, bad-record deletion and saving all
        /// happen in one session. The core and docflow are declared outside the try so the catch
        /// can tell how far the job got; both are still null when reading the docflow threw.
        /// </summary>
        protected override object ExecuteInternal(IJobExecutionContext context)
        {
            DCCoreBase core = null;
            KELiteDocflow docflow = null;
            try
            {
                var transport = context.Get<IKETransportFactory>().CreateFor(Account);
                var key = new DocflowKey(Account.GetAccountKey(), OrganizationId, new DocflowType(DocflowType), DocflowId);
                // When GetDocflow fails, docflow stays null and KeepAsBadDocflow records a single
                // failure for the docflow as a whole instead of one per transaction.
                docflow = new KELiteDocflow(transport.KELiteApi.V1.DocflowsClient.GetDocflow(key), DCType);
                // The first registered core derived from DCCoreBase whose DCType matches is used;
                // with none, the exception leads to the bad-docflow path with docflow already set.
                core = context.Get<IDCCore[]>().OfType<DCCoreBase>().FirstOrDefault(dcCore => dcCore.DCType == DCType)
                       ?? throw new InvalidOperationException($"Документообороты вида \"{DCType.GetEnumDescription()}\" не принимаются программой");
                context.BeginProcessing();
                DC dc;
                using (var sessionContainer = context.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                {
                    var nHibernateService = sessionContainer.Get<INHibernateService>();
                    // The core pulls each document's bytes through ReadContent; a null DC is
                    // turned into an exception so it is recorded like any other failure.
                    dc = core.ReceiveDocflow(nHibernateService, docflow, Account, document => ReadContent(transport, document))
                         ?? throw new InvalidOperationException($"Документооборот {docflow} не может быть записан как документооборот вида {DCType.GetEnumDescription()}");
                    // UnreceivedDocument placeholders are the ones KeepAsBadDocflow adds after a
                    // failed attempt; ToList copies them first because removing from the
                    // collection while enumerating it would throw.
                    foreach (var placeholder in dc.Documents.OfType<UnreceivedDocument>().ToList())
                        dc.Documents.Remove(placeholder);
                    // Deleting every record of this docflow id in the same session as the save
                    // takes the docflow off the not-received list only if the save is committed
                    // with it.
                    foreach (var badDCInfo in FindBadDCInfos(nHibernateService))
                        nHibernateService.Delete(badDCInfo);
                    nHibernateService.SaveOrUpdate(dc);
                }
                // The count sums documents over all transactions of the docflow as read, not only
                // those the core added.
                context.WriteLog($"Получено документов: {docflow.AllTransactions().Sum(transaction => transaction.Documents.Length)}");
                context.Get<IRequestDocflowsMetricsSender>().SubmitDocflowReceivedEvent(this, true);
                return dc;
            }
            catch (Exception exception) when (!(exception is OperationCanceledException))
            {
                // A cancelled job is excluded by the filter, so it leaves no bad record and no
                // failure metric; other failures are recorded, reported as unsuccessful, and
                // rethrown with their stack kept.
                KeepAsBadDocflow(context, core, docflow, exception);
                context.Get<IRequestDocflowsMetricsSender>().SubmitDocflowReceivedEvent(this, false);
                throw;
            }
        }

        /// <summary>
        /// The match is by the service docflow id alone, so records of this id under any account
        /// are found.
        /// </summary>
        private IQueryable<BadDCInfo> FindBadDCInfos(INHibernateService nHibernateService) =>
            nHibernateService.GetAll<BadDCInfo>().Where(info => info.DocumentCirculationId == DocflowId).AsQueryable();

        /// <summary>
        /// Writes the docflow down as not received: its transactions (or the docflow itself, when it could not be read)
        /// with the failure; the docflow of the database gets the places of its critical documents.
        /// </summary>
        private void KeepAsBadDocflow(IJobExecutionContext context, DCCoreBase core, KELiteDocflow docflow, Exception exception)
        {
            // Earlier records of the docflow are deleted first, so after each failure one record
            // with the latest attempt remains.
            using (var sessionContainer = context.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                foreach (var stale in FindBadDCInfos(nHibernateService))
                    nHibernateService.Delete(stale);
                var badDCInfo = new BadDCInfo
                    {
                        Account = Account,
                        OrgId = OrganizationId,
                        DocumentCirculationId = DocflowId,
                        PackageInfoTypeMark = new PackageInfoTypeMark {DCType = DocflowType, Text = DCType.GetEnumDescription()},
                        Gfvs = docflow?.Gfvs ?? new int[0]
                    };
                // All records of one attempt share this time; a transaction without a creation
                // date also uses it as its package time.
                var attemptTime = DateTime.UtcNow;
                var transactions = docflow?.AllTransactions().ToList();
                // With no docflow read, or one with no transactions, a single record carries the
                // docflow type as the transaction name and the docflow id as the package id;
                // otherwise each transaction gets its own record with its type and id.
                if (transactions == null || transactions.Count == 0)
                    badDCInfo.AddTransaction(Failed(DocflowType, DocflowId, "Документооборот", attemptTime, attemptTime, exception));
                else
                    foreach (var transaction in transactions)
                        badDCInfo.AddTransaction(Failed(transaction.Type, transaction.Id, null, transaction.CreationDate ?? attemptTime, attemptTime, exception));
                nHibernateService.SaveOrUpdate(badDCInfo);

                // The docflow of the database is looked up only when both the docflow and the core
                // are known; if the core lookup failed, nothing is added to it.
                var dc = docflow == null || core == null ? null : core.FindReceivedDC(nHibernateService, docflow);
                if (dc != null)
                {
                    // Only records whose transaction name is a critical transaction of the kind
                    // get a placeholder; for Fns, a failed ErrorNotification transaction gets one,
                    // while a transaction type absent from the Fns map gets none.
                    var critical = new CriticalTransactionsMap().GetCriticalTransactions(DCType);
                    foreach (var transaction in badDCInfo.Transactions.Where(transaction => critical.Contains(transaction.TransactionName)))
                        dc.AddDocument(new UnreceivedDocument {BadTransactionInfo = transaction, UserType = transaction.GetTransactionUserName()});
                    nHibernateService.SaveOrUpdate(dc);
                }
            }
            context.WriteLog("Документооборот не получен, он записан в список неполученных");
        }

        /// <summary>
        /// The exception is stored as its type name, its message and a serialized form, so a later
        /// retry or window can show it without the original object.
        /// </summary>
        private static BadTransactionInfo Failed(string transactionName, Guid packageId, string userName, DateTime packageDateTime, DateTime attemptTime, Exception exception) =>
            new BadTransactionInfo
                {
                    TransactionName = transactionName,
                    TransactionUserName = userName,
                    PackageId = packageId,
                    PackageDateTime = packageDateTime,
                    AttemptTime = attemptTime,
                    ExceptionType = exception.GetType().Name,
                    ExceptionMessage = exception.Message,
                    ExceptionData = ExceptionParamSerializationInfos.SerializeException(exception)
                };

        /// <summary>The document's content as it came, downloaded when given by its address, decrypted and unpacked.</summary>
        private static byte[] ReadContent(IKETransport transport, DocumentDTO document)
        {
            // Inline content takes precedence; the address is downloaded only when no bytes came
            // with the document, through the default proxy, and the result is null when there is
            // neither.
            var content = document.ContentData;
            if (content == null && document.ContentUri != null)
                using (var client = new WebClient {Proxy = WebRequest.DefaultWebProxy})
                    content = client.DownloadData(document.ContentUri);
            if (content == null)
                return null;
            // Any non-empty encryption type triggers decryption, and it comes before unpacking,
            // since the packed bytes are what was encrypted; a compression type of "GZIP" matches
            // too, as the comparison ignores case.
            if (!string.IsNullOrEmpty(document.EncryptionType))
                content = transport.Decrypt(content);
            if (string.Equals(document.CompressionType, "gzip", StringComparison.OrdinalIgnoreCase))
                using (var packed = new GZipStream(new MemoryStream(content), CompressionMode.Decompress))
                using (var unpacked = new MemoryStream())
                {
                    packed.CopyTo(unpacked);
                    content = unpacked.ToArray();
                }
            return content;
        }
    }

    /// <summary>Receives a docflow the list of the account named.</summary>
    public class RequestKELiteDocflowJob : RequestKELiteDocflowJobBase
    {
        /// <summary>
        /// A null docflow throws in the first base argument, before docflow.DocflowType or
        /// docflow.Id are read.
        /// </summary>
        public RequestKELiteDocflowJob(IAccount account, KELiteDocflow docflow, Guid metricsEventId)
            : base(account, (docflow ?? throw new ArgumentNullException(nameof(docflow))).OrganizationId, docflow.DocflowType, docflow.Id, metricsEventId)
        {
            SendDateTime = docflow.SendDateTime;
        }

        public DateTime SendDateTime { get; }

        public override string Text() => $"Получение документооборота \"{DCType.GetEnumDescription()}\" от {SendDateTime:dd.MM.yyyy} пользователя \"{Account.Title}\"";
    }

    /// <summary>Receives again a docflow that could not be received.</summary>
    public class RetryRequestKELiteDocflowJob : RequestKELiteDocflowJobBase
    {
        /// <summary>
        /// PackageInfoTypeMark.DCType holds the service type string KeepAsBadDocflow wrote, so the
        /// base maps it back to the same DCType and the retry requests the same docflow id.
        /// </summary>
        public RetryRequestKELiteDocflowJob(BadDCInfo badDCInfo, Guid metricsEventId)
            : base((badDCInfo ?? throw new ArgumentNullException(nameof(badDCInfo))).Account, badDCInfo.OrgId, badDCInfo.PackageInfoTypeMark.DCType,
                   badDCInfo.DocumentCirculationId, metricsEventId)
        {
        }

        public override string Text() => $"Повторное получение документооборота \"{DCType.GetEnumDescription()}\" пользователя \"{Account.Title}\"";
    }
}
