// TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList: the jobs that ask the KELite API for the docflows of
// an account: the new ones since the account's package mark, or those of a period. The docflows read go to the windows,
// where the user may choose which of them to receive.
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.V1.Docflows;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.Transport;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList
{
    public enum RequestType
    {
        /// <summary>The docflows that changed since the account's package mark of the kind.</summary>
        FromDate,
        /// <summary>The docflows that changed in a period.</summary>
        Period
    }

    /// <summary>One kind of docflow a list is asked for.</summary>
    public class RequestDocflowsListJobParameters
    {
        public RequestDocflowsListJobParameters(DCType dcType)
        {
            DCType = dcType;
        }

        public DCType DCType { get; }

        /// <summary>The kind's name in the KELite API; null when the API lists no docflows of it.</summary>
        public string DocflowType => KELiteDocflowTypes.Find(DCType);
    }

    /// <summary>A request of the docflows list of an account; its result is the list (IList of KELiteDocflow).</summary>
    public abstract class RequestDocflowsListJobBase : Job
    {
        /// <summary>The size of a page the list is read in.</summary>
        public const int PageSize = 100;

        protected RequestDocflowsListJobBase(IAccount account, IEnumerable<RequestDocflowsListJobParameters> parametersCollection, bool isAutomatic, Guid metricsEventId)
            : base(account ?? throw new ArgumentNullException(nameof(account)), isAutomatic)
        {
            ParametersCollection = parametersCollection?.ToList() ?? throw new ArgumentNullException(nameof(parametersCollection));
            MetricsEventId = metricsEventId;
        }

        public abstract RequestType RequestType { get; }

        public IList<RequestDocflowsListJobParameters> ParametersCollection { get; }

        /// <summary>The id that joins the metric events of this request and of the docflows received after it.</summary>
        public Guid MetricsEventId { get; }

        public IAccount GetAccount() => Account;

        public override string Text() =>
            "Получение списка документооборотов (" + string.Join(", ", ParametersCollection.Select(parameters => parameters.DCType.GetEnumDescription()).Distinct()) +
            ") пользователя \"" + Account.Title + "\"";

        protected override object ExecuteInternal(IJobExecutionContext context)
        {
            var transport = context.Get<IKETransportFactory>().CreateFor(Account);
            var docflowsClient = transport.KELiteApi.V1.DocflowsClient;
            var accountKey = Account.GetAccountKey();
            var docflows = new List<KELiteDocflow>();
            foreach (var parameters in ParametersCollection.Where(parameters => parameters.DocflowType != null))
            {
                var read = new List<KELiteDocflow>();
                var docflowType = new DocflowType(parameters.DocflowType);
                for (long skip = 0;; skip += PageSize)
                {
                    if (context.CancellationPending)
                        throw new OperationCanceledException("Получение списка документооборотов прервано");
                    var page = ReadPage(context, docflowsClient, accountKey, docflowType, skip);
                    var pageDocflows = page?.Docflows ?? new DocflowDTO[0];
                    read.AddRange(pageDocflows.Select(docflow => new KELiteDocflow(docflow, parameters.DCType)));
                    if (pageDocflows.Length < PageSize || skip + pageDocflows.Length >= page.TotalCount)
                        break;
                }
                context.WriteLog($"{parameters.DCType.GetEnumDescription()}: на сервере {read.Count} документооборотов");
                AfterRead(context, parameters, read);
                docflows.AddRange(read);
            }
            context.Get<IRequestDocflowsMetricsSender>().SubmitDocflowsListReceivedEvent(this, docflows);
            return docflows;
        }

        protected abstract DocflowsListDTO ReadPage(IJobExecutionContext context, IDocflowsClient docflowsClient, IAccountKey accountKey, DocflowType docflowType, long skip);

        /// <summary>What is done once the docflows of the kind are read.</summary>
        protected abstract void AfterRead(IJobExecutionContext context, RequestDocflowsListJobParameters parameters, IList<KELiteDocflow> docflows);
    }

    /// <summary>
    /// The docflows since the account's package mark of each kind; the mark then moves past the last of them, so the
    /// next request lists only newer ones (the user may choose among the first list, which has no mark before it).
    /// </summary>
    public class RequestDocflowsListJob : RequestDocflowsListJobBase
    {
        public RequestDocflowsListJob(IAccount account, IEnumerable<RequestDocflowsListJobParameters> parametersCollection, bool isAutomatic, Guid metricsEventId)
            : base(account, parametersCollection, isAutomatic, metricsEventId)
        {
        }

        public override RequestType RequestType => RequestType.FromDate;

        protected override DocflowsListDTO ReadPage(IJobExecutionContext context, IDocflowsClient docflowsClient, IAccountKey accountKey, DocflowType docflowType, long skip)
        {
            var dcType = KELiteDocflowTypes.FindDCType(docflowType.Name) ?? throw new ArgumentException("Неизвестный тип документооборота " + docflowType);
            var mark = context.Get<IAccountPackageMarkService>().GetPackageMark(Account, dcType);
            return docflowsClient.GetDocflowsList(accountKey, docflowType, mark, null, skip, PageSize);
        }

        protected override void AfterRead(IJobExecutionContext context, RequestDocflowsListJobParameters parameters, IList<KELiteDocflow> docflows)
        {
            var last = docflows.LastOrDefault(docflow => !string.IsNullOrEmpty(docflow.Timestamp));
            if (last != null)
                context.Get<IAccountPackageMarkService>().SetPackageMark(Account, parameters.DCType, last.Timestamp);
        }
    }

    /// <summary>The docflows that changed in the period; the package marks stay as they are.</summary>
    public class RequestDocflowsListForPeriodJob : RequestDocflowsListJobBase
    {
        public RequestDocflowsListForPeriodJob(IAccount account, IEnumerable<RequestDocflowsListJobParameters> parametersCollection, DateTime from, DateTime to,
                                               bool isAutomatic, Guid metricsEventId)
            : base(account, parametersCollection, isAutomatic, metricsEventId)
        {
            if (to < from) throw new ArgumentException("Конец периода раньше его начала", nameof(to));
            From = from;
            To = to;
        }

        public DateTime From { get; }
        public DateTime To { get; }

        public override RequestType RequestType => RequestType.Period;

        public override string Text() => base.Text() + $" за период с {From:dd.MM.yyyy} по {To:dd.MM.yyyy}";

        protected override DocflowsListDTO ReadPage(IJobExecutionContext context, IDocflowsClient docflowsClient, IAccountKey accountKey, DocflowType docflowType, long skip) =>
            docflowsClient.GetDocflowsList(accountKey, docflowType, (DateTime?)From, To, skip, PageSize);

        protected override void AfterRead(IJobExecutionContext context, RequestDocflowsListJobParameters parameters, IList<KELiteDocflow> docflows)
        {
            context.WriteLog($"{parameters.DCType.GetEnumDescription()}: за период {docflows.Count} документооборотов, отметка получения не меняется");
        }
    }
}
