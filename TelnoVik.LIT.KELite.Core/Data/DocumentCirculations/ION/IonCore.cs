// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION: requests to the information service made from their files,
// for the organization of the accounts that sends them; the check of the organization they ask about; their adding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelnoVik.Formats;
using TelnoVik.Formats.Ion;
using TelnoVik.LIT.DOM;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Formats;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Tools;
using KE.API.ExternDocflowServiceV2;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.TransportObjects;
using KE.API.TransportObjects.Constants.Ion534;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Transport;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION
{
    /// <summary>
    /// Builds, sends and receives information-service requests, on the base class for tax docflows.
    /// </summary>
    public class IonCore : FnsCoreBase, IIonCore
    {
        public IonCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, FormatsReader formatsReader, IJobQueueManager jobQueueManager)
            : base(sessionContainerFactory, notificationBus, formatsReader, jobQueueManager)
        {
        }

        public override DCType DCType => DCType.FnsIon;

        /// <summary>
        /// Only an unsent FnsIonDC qualifies. &amp;&amp; binds tighter than ||, so the
        /// ignoreCheckErrors flag only lets Error through. Prepared, and any other kind of docflow,
        /// give false.
        /// </summary>
        public override bool CanSend(IDC dc, bool ignoreCheckErrors) =>
            dc is IFnsIonDC request && !request.SendTime.HasValue &&
            (request.Status == FnsIonDCStatus.Checked || request.Status == FnsIonDCStatus.Checking || ignoreCheckErrors && request.Status == FnsIonDCStatus.Error);

        /// <summary>
        /// A file that is no request comes back as the result's exception; so does a request whose sending
        /// organization is not found (the docflow is made without it).
        /// </summary>
        public DCCreationResult<IFnsIonDC> CreateDCFromFile(string fileName)
        {
            // A null and an empty name both throw ArgumentNullException.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            // Only format errors from parsing are caught below. Errors from reading the file, such
            // as a missing file, propagate to the caller.
            var content = File.ReadAllBytes(fileName);
            IonDocument ion;
            try
            {
                ion = formatsReader.ReadIonDocument(content);
            }
            catch (DocumentFormatException exception)
            {
                // A file that does not parse becomes a result with no docflow and the parser's
                // message as details.
                return new DCCreationResult<IFnsIonDC>(null, new AddDocumentErrorException("Файл не является запросом ИОН.", exception.Message, exception));
            }

            // A null TaxPayer leaves the Inn, Kpp and name null. The request's IfnsCode takes
            // MriCode when it is not empty, and IfnsCode otherwise.
            var request = new FnsIonRequestDocument
                {
                    FileName = Path.GetFileName(fileName),
                    Content = content,
                    ContentType = ContentType.Standard,
                    FormName = "Запрос ИОН",
                    Inn = ion.TaxPayer?.Inn,
                    Kpp = ion.TaxPayer?.Kpp,
                    TaxPayerFullName = ion.TaxPayer?.FullName,
                    IfnsCode = string.IsNullOrEmpty(ion.MriCode) ? ion.IfnsCode : ion.MriCode,
                    ServiceId = ion.ServiceId.ToString(),
                    ServiceDescription = ion.ServiceDescription ?? DescribeService(ion.ServiceId),
                    ResponseFormat = ion.ResponseFormat,
                    BeginPeriod = ion.Period?.Begin ?? DateTime.MinValue,
                    EndPeriod = ion.Period?.End ?? DateTime.MinValue
                };
            // InspCode is always the file's IfnsCode. So when MriCode is set, the two codes
            // differ, and Send addresses MriCode as Recipient and IfnsCode as FinalRecipient.
            var created = new FnsIonDC {InspCode = ion.IfnsCode};
            // No check or sending has happened yet, so UpdateStatus leaves the status Prepared.
            created.AddDocument(request);

            // The sender's INN/KPP is tried first, then the taxpayer's. Either INN/KPP may be null
            // when the file lacks it.
            var organization = FnsSubjects.SaveNew(sessionContainerFactory, created, nHibernateService =>
                FnsSubjects.FindOrganization(nHibernateService, ion.Sender?.Inn, ion.Sender?.Kpp) ??
                FnsSubjects.FindOrganization(nHibernateService, request.Inn, request.Kpp));
            // The event is raised whether or not an organization was found.
            notificationBus.Notify(new DCCreatedEvent(created));
            // Inn and Kpp fall back separately. For a sender with an INN but no KPP, the message
            // pairs the sender's INN with the taxpayer's KPP.
            return new DCCreationResult<IFnsIonDC>(
                created, organization == null ? FnsSubjects.OrganizationNotFound(DCType, ion.Sender?.Inn ?? request.Inn, ion.Sender?.Kpp ?? request.Kpp) : null);
        }

        /// <summary>Sends the request (with the warrant) to the inspection it is addressed to.</summary>
        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            // Any other kind of DC fails this cast.
            var ionDC = (FnsIonDC)dc;
            var request = ionDC.FindDocument<FnsIonRequestDocument>() ?? throw new InvalidOperationException($"В документообороте {dc.Id} нет запроса");
            // Recipient is the request's code (MriCode or IfnsCode), FinalRecipient is the
            // docflow's InspCode, and ServiceCode is the service id text.
            ReportExchange.Send(dc, transport, transport.DocflowsApi.FnsIonReportServiceApi, ExternDocFlowEnum.FnsIon534, Ion534TransactionTypes.IonRequest,
                                DocumentTypeOf,
                                new FnsIonReportDocflowDescription {Recipient = request.IfnsCode, FinalRecipient = ionDC.InspCode, ServiceCode = request.ServiceId});
            // Recomputed after sending, so the status reflects what sending left on the docflow,
            // such as SendTime or a date confirmation.
            ionDC.UpdateStatus();
        }

        protected override string DocflowTypeUrn => DocflowTypes.Fns534Ion;

        protected internal override IExternDocflowApiV2Checker CheckerOf(IKETransport transport) => transport.DocflowsApi.Fns534IonDocflowChecker;

        /// <summary>
        /// Every document that is not a warrant is sent as the request.
        /// </summary>
        protected override string DocumentTypeOf(Document document) => document is WarrantDocument ? DocumentTypes.Fns534Ion.Warrant : DocumentTypes.Fns534Ion.Request;

        /// <summary>
        /// The first code is null when the docflow has no request document.
        /// </summary>
        protected override string[] RecipientsOf(DC dc) => new[] {dc.FindDocument<FnsIonRequestDocument>()?.IfnsCode, ((FnsIonDC)dc).InspCode};

        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<FnsIonDC>(docflow.Id);

        /// <summary>The operator's and the inspection's answers: its receipt, its protocols and the answers to the request.</summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            // A docflow not yet stored is made from the received one. The null check covers the
            // case where that fails too.
            var dc = (FnsIonDC)FindReceivedDC(nHibernateService, docflow) ?? ReportExchange.NewReceived<FnsIonDC>(nHibernateService, docflow, account);
            if (dc == null)
                return null;
            // Both the positive and the negative acceptance results are stored as
            // FnsIonProtocolDocument, which ExchangeStatus ranks as InstectionRenounced. Types not
            // listed go to FnsExchange.DocumentOf.
            ReportExchange.Receive(dc, docflow, readContent, (transaction, received, first) =>
                received.Type == Ion534DocumentTypes.Request || received.Type == DocumentTypes.Fns534Ion.Request ? new FnsIonRequestDocument()
                : received.Type == Ion534DocumentTypes.Receipt ? new FnsIonRequestAcknowledgementDocument()
                : received.Type == Ion534DocumentTypes.AcceptanceResultPositive || received.Type == Ion534DocumentTypes.AcceptanceResultNegative ? new FnsIonProtocolDocument()
                : received.Type == Ion534DocumentTypes.Response ? new FnsIonResponseDocument()
                : FnsExchange.DocumentOf(received));
            return dc;
        }

        /// <summary>
        /// No printed-form jobs are queued for these requests.
        /// </summary>
        protected override IEnumerable<Job> NewRequestPrintedFormJobs(IDC dc) => new Job[0];

        /// <summary>The service by its code, in the words of the request kinds (1 to 5); another code is named by its number.</summary>
        private static string DescribeService(int serviceId)
        {
            // A code outside RequestType, or its Undefined member, is named by number. For
            // example, 9 gives "Услуга 9".
            if (!Enum.IsDefined(typeof(RequestType), serviceId) || serviceId == (int)RequestType.Undefined)
                return "Услуга " + serviceId;
            var name = ((RequestType)serviceId).ToString();
            var words = new List<string>();
            var start = 0;
            // The name is split before each capital letter, and i runs up to name.Length to flush
            // the last word. The first word keeps its case and the others are lowercased. For
            // example, "AbCd" gives "Ab cd" and "ABc" gives "A bc".
            for (var i = 1; i <= name.Length; i++)
            {
                if (i < name.Length && !char.IsUpper(name[i]))
                    continue;
                words.Add(words.Count == 0 ? name.Substring(start, i - start) : name.Substring(start, i - start).ToLowerInvariant());
                start = i;
            }
            return string.Join(" ", words);
        }
    }

    public class FnsIonPayerOrganizationChecker : IFnsIonPayerOrganizationChecker
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public FnsIonPayerOrganizationChecker(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        /// <summary>
        /// Only organizations with an account that is not disabled count. Their INN/KPP must equal
        /// the request's.
        /// </summary>
        public bool CheckOrganizationExists(IFnsIonDC dc, bool silent)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            // A docflow without a request document cannot be checked and throws ArgumentException.
            var request = dc.FindDocument<FnsIonRequestDocument>() ?? throw new ArgumentException($"В документообороте {dc.Id} нет запроса", nameof(dc));
            var innKpp = new InnKpp(request.Inn, request.Kpp);
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
            {
                var exists = sessionContainer.Get<INHibernateService>().GetAll<Organization>()
                                             .Any(organization => organization.Account != null && !organization.Account.Disabled && organization.GetInnKpp().Equals(innKpp));
                // The return happens inside using, so the session is disposed both on return and
                // before the throw below.
                if (exists || silent)
                    return exists;
            }
            // The details carry the INN/KPP both as its string key and as the value itself.
            throw new AddDocumentWarningException(
                DCType.FnsIon, AddDocumentWarningType.OrganizationIsMissing,
                "Организации, о которой запрос, нет в программе.",
                "Запрос добавлен. Добавьте организацию с " + new InnKppCriterionDescription(innKpp).GetSearchConditionDescription() +
                " в список организаций на обслуживании, чтобы получать ответы по ней.",
                new Dictionary<AdditionExceptionParams, object> {{AdditionExceptionParams.OrganizationKey, innKpp.ToString()}, {AdditionExceptionParams.OrganizationInnKpp, innKpp}});
        }
    }

    /// <summary>Adding a request: errors and warnings pass as they are, a failure to choose the account becomes an error with advice.</summary>
    public interface IAddFnsIonDCWrapper
    {
        /// <summary>additionalMessage is added to the advice when the request can't be added.</summary>
        void CreateSafely(Action create, string additionalMessage);
    }

    public class AddFnsIonDCWrapper : AddDCWrapper, IAddFnsIonDCWrapper
    {
        /// <summary>
        /// This base message is what the wrapper reports when adding fails.
        /// </summary>
        public AddFnsIonDCWrapper() : base("Не удалось добавить запрос ИОН.")
        {
        }

        /// <summary>
        /// The action and the extra advice go unchanged to the base Run.
        /// </summary>
        public void CreateSafely(Action create, string additionalMessage) => Run(create, additionalMessage);
    }
}
