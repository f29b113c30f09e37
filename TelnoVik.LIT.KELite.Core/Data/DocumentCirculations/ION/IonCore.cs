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

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION
{
    public class IonCore : IIonCore
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly INotificationBus notificationBus;
        private readonly FormatsReader formatsReader;

        public IonCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, FormatsReader formatsReader)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
            this.formatsReader = formatsReader ?? throw new ArgumentNullException(nameof(formatsReader));
        }

        public DCType DCType => DCType.FnsIon;

        public bool CanSend(IDC dc, bool ignoreCheckErrors) =>
            dc is IFnsIonDC request && !request.SendTime.HasValue &&
            (request.Status == FnsIonDCStatus.Checked || request.Status == FnsIonDCStatus.Checking || ignoreCheckErrors && request.Status == FnsIonDCStatus.Error);

        /// <summary>
        /// A file that is no request comes back as the result's exception; so does a request whose sending
        /// organization is not found (the docflow is made without it).
        /// </summary>
        public DCCreationResult<IFnsIonDC> CreateDCFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            var content = File.ReadAllBytes(fileName);
            IonDocument ion;
            try
            {
                ion = formatsReader.ReadIonDocument(content);
            }
            catch (DocumentFormatException exception)
            {
                return new DCCreationResult<IFnsIonDC>(null, new AddDocumentErrorException("Файл не является запросом ИОН.", exception.Message, exception));
            }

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
            var created = new FnsIonDC {InspCode = ion.IfnsCode};
            created.AddDocument(request);

            var organization = FnsSubjects.SaveNew(sessionContainerFactory, created, nHibernateService =>
                FnsSubjects.FindOrganization(nHibernateService, ion.Sender?.Inn, ion.Sender?.Kpp) ??
                FnsSubjects.FindOrganization(nHibernateService, request.Inn, request.Kpp));
            notificationBus.Notify(new DCCreatedEvent(created));
            return new DCCreationResult<IFnsIonDC>(
                created, organization == null ? FnsSubjects.OrganizationNotFound(DCType, ion.Sender?.Inn ?? request.Inn, ion.Sender?.Kpp ?? request.Kpp) : null);
        }

        /// <summary>The service by its code, in the words of the request kinds (1 to 5); another code is named by its number.</summary>
        private static string DescribeService(int serviceId)
        {
            if (!Enum.IsDefined(typeof(RequestType), serviceId) || serviceId == (int)RequestType.Undefined)
                return "Услуга " + serviceId;
            var name = ((RequestType)serviceId).ToString();
            var words = new List<string>();
            var start = 0;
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

        public bool CheckOrganizationExists(IFnsIonDC dc, bool silent)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            var request = dc.FindDocument<FnsIonRequestDocument>() ?? throw new ArgumentException($"В документообороте {dc.Id} нет запроса", nameof(dc));
            var innKpp = new InnKpp(request.Inn, request.Kpp);
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
            {
                var exists = sessionContainer.Get<INHibernateService>().GetAll<Organization>()
                                             .Any(organization => organization.Account != null && !organization.Account.Disabled && organization.GetInnKpp().Equals(innKpp));
                if (exists || silent)
                    return exists;
            }
            throw new AddDocumentWarningException(
                DCType.FnsIon, AddDocumentWarningType.OrganizationIsMissing,
                "Организации, о которой запрос, нет в Контур-Экстерн Лайт.",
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
        public AddFnsIonDCWrapper() : base("Не удалось добавить запрос ИОН.")
        {
        }

        public void CreateSafely(Action create, string additionalMessage) => Run(create, additionalMessage);
    }
}
