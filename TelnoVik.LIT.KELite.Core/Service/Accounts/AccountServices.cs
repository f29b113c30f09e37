// TelnoVik.LIT.KELite.Core.Service.Accounts: the accounts read from the reporting service's KELite API with the
// certificate they sign in with, kept in the database with their organizations, and updated from it again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.Accounts.POCOs;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;
using log4net;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.GlobalSettingsService;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Organizations;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.KELite.Core.Service.Accounts
{
    /// <summary>
    /// Reads accounts and their organizations from the service's KELite API under a given
    /// certificate, stores them through NHibernate, refreshes them later, and keeps one mark per
    /// account and docflow type. GetForCreate pairs each account on the server with a stored one.
    /// The description service adds the organization list, and the persist service writes the
    /// account before handing those organizations to the organizations updater. The update service
    /// chains these steps for one stored account: fetch it by its key, describe it, persist it,
    /// then set its mriCode through the account manager. The active-accounts updater runs that
    /// chain for each account in a session container of its own, then refreshes the global settings
    /// once after the loop.
    /// </summary>
    public class AccountGetter : IAccountGetter
    {
        private readonly IKELiteApiClientFactory clientFactory;

        public AccountGetter(IKELiteApiClientFactory clientFactory)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
        }

        /// <summary>An account kept without its head organization (its adding did not end) is given again, to be completed.</summary>
        public AccountGettingResult[] GetForCreate(string serverName, Certificate certificate, IAccount[] existingAccounts)
        {
            // A null response or a null list counts as no accounts, so the result is then an empty
            // array rather than an exception.
            var accounts = clientFactory.CreateFor(serverName, certificate).V1.AccountsClient.GetAccounts()?.Accounts ?? new AccountDto[0];
            // Each server account is paired with the first stored account that IsSame matches, or
            // with null. The filter keeps accounts that are not stored and stored ones with no
            // head organization. Example: the server lists A and B, A is stored with a head
            // organization, and B is not stored; only B comes back, with AccountInDB null.
            return accounts.Select(account => new AccountGettingResult(account, existingAccounts.FirstOrDefault(existing => IsSame(existing, serverName, account))))
                           .Where(result => result.AccountInDB == null || result.AccountInDB.FindHeadOrganization() == null)
                           .ToArray();
        }

        /// <summary>
        /// A match needs all three ids equal and the same server name. Names are compared
        /// case-insensitively, with trailing slashes trimmed and null taken as empty, so "srv/"
        /// matches "SRV". A stored account that is not an IServerAccount never matches.
        /// </summary>
        private static bool IsSame(IAccount existing, string serverName, AccountDto account) =>
            existing is IServerAccount kept && kept.PortalUserId == account.PortalUserId && kept.AbonentId == account.AbonentId && kept.UserId == account.UserId &&
            string.Equals((kept.ServerName ?? "").TrimEnd('/'), (serverName ?? "").TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
    }

    public class AccountDescriptionService : IAccountDescriptionService
    {
        private readonly IKELiteApiClientFactory clientFactory;

        public AccountDescriptionService(IKELiteApiClientFactory clientFactory)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
        }

        /// <summary>The organizations with their requisites at the funds, as the organizations' list of the account gives them.</summary>
        public AccountDescription GetAccountDescription(string serverName, Certificate certificate, AccountDto accountOnServer)
        {
            if (accountOnServer == null) throw new ArgumentNullException(nameof(accountOnServer));
            var key = new AccountKey(accountOnServer.PortalUserId, accountOnServer.AbonentId, accountOnServer.UserId);
            // The organizations are requested by the account's key. A null reply falls back to the
            // organizations carried in the account DTO, then to an empty array, so the description
            // is never given a null list.
            var organizations = clientFactory.CreateFor(serverName, certificate).V1.OrganizationsClient.GetOrganizations(key)?.ToArray();
            return new AccountDescription(serverName, certificate, accountOnServer, organizations ?? accountOnServer.Organizations ?? new OrganizationDto[0]);
        }
    }

    /// <summary>Works in the session of the session container it is taken from.</summary>
    public class AccountPersistService : IAccountPersistService
    {
        private readonly INHibernateService nhibernateService;
        private readonly IOrganizationsUpdater organizationsUpdater;

        public AccountPersistService(INHibernateService nhibernateService, IOrganizationsUpdater organizationsUpdater)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
            this.organizationsUpdater = organizationsUpdater ?? throw new ArgumentNullException(nameof(organizationsUpdater));
        }

        public event Action<string> Operation;

        /// <summary>
        /// The account is named after its head organization. An account given is kept on the object given (the one the
        /// caller shows and reads its organizations from afterwards).
        /// </summary>
        public IAccount SaveOrUpdate(AccountDescription accountDescription, IAccount accountInDB)
        {
            if (accountDescription == null) throw new ArgumentNullException(nameof(accountDescription));
            // Operation reports each step by name; with no subscribers the null-conditional call
            // does nothing.
            Operation?.Invoke("Сохранение пользователя");
            // With no stored account a new one is created. An Account instance is updated in
            // place. Any other IAccount is loaded by its Id, and an ArgumentException is thrown
            // when the database has no such row.
            var account = accountInDB == null
                ? new Account()
                : accountInDB as Account ?? nhibernateService.Get<Account>(accountInDB.Id) ?? throw new ArgumentException($"Учетная запись {accountInDB.Title} не найдена в базе данных", nameof(accountInDB));
            var onServer = accountDescription.AccountOnServer;
            account.ServerName = accountDescription.ServerName;
            account.Certificate = accountDescription.Certificate;
            account.PortalUserId = onServer.PortalUserId;
            account.AbonentId = onServer.AbonentId;
            account.UserId = onServer.UserId;
            account.GroupName = onServer.GroupName;
            account.Login = account.GetAccountKey().ToString();
            // The title falls back from the full name of the first organization flagged IsMainOrg,
            // to the group name, to the login.
            account.Title = accountDescription.Organizations.FirstOrDefault(organization => organization.IsMainOrg)?.FullName ?? onServer.GroupName ?? account.Login;
            // The account is saved before its organizations are given to the updater together with
            // it.
            nhibernateService.SaveOrUpdate(account);
            Operation?.Invoke("Сохранение организаций");
            organizationsUpdater.Update(nhibernateService, account, accountDescription.Organizations, true);
            return account;
        }
    }

    /// <summary>Works in the session of the session container it is taken from.</summary>
    public class AccountUpdateService : IAccountUpdateService
    {
        private readonly IKELiteApiClientFactory clientFactory;
        private readonly IAccountDescriptionService accountDescriptionService;
        private readonly IAccountPersistService accountPersistService;
        private readonly IAccountManager accountManager;
        private Action<string> operation;

        public AccountUpdateService(IKELiteApiClientFactory clientFactory, IAccountDescriptionService accountDescriptionService,
                                    IAccountPersistService accountPersistService, IAccountManager accountManager)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.accountDescriptionService = accountDescriptionService ?? throw new ArgumentNullException(nameof(accountDescriptionService));
            this.accountPersistService = accountPersistService ?? throw new ArgumentNullException(nameof(accountPersistService));
            this.accountManager = accountManager ?? throw new ArgumentNullException(nameof(accountManager));
        }

        /// <summary>
        /// Subscribing here also subscribes the same handler to the persist service's Operation, so
        /// one handler sees the fetch step reported here and the save steps reported there.
        /// Removing a handler detaches it from both.
        /// </summary>
        public event Action<string> Operation
        {
            add
            {
                operation += value;
                accountPersistService.Operation += value;
            }
            remove
            {
                operation -= value;
                accountPersistService.Operation -= value;
            }
        }

        public IAccount Update(IAccount account, string serverName, Certificate certificate, string mriCode)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            operation?.Invoke("Получение информации о пользователе с сервера");
            AccountDto onServer;
            try
            {
                // The stored account is looked up by its key on the given server with the given
                // certificate.
                onServer = clientFactory.CreateFor(serverName, certificate).V1.AccountsClient.GetAccount(account.GetAccountKey());
            }
            catch (KELiteApiException exception) when (exception.StatusCode == HttpStatusCode.Forbidden || exception.StatusCode == HttpStatusCode.NotFound)
            {
                // A Forbidden or NotFound reply becomes WrongAccountCertificateException, carrying
                // the account and the original error. Other API errors pass through unchanged.
                throw new WrongAccountCertificateException(account, exception);
            }
            // The fetched account is described and then saved against the passed account. The
            // mriCode is set only after the save returns, so a failure in any earlier step leaves
            // it unset.
            var updated = accountPersistService.SaveOrUpdate(accountDescriptionService.GetAccountDescription(serverName, certificate, onServer), account);
            accountManager.SetMriCode(updated, mriCode);
            return updated;
        }
    }

    public interface IActiveAccountsUpdater
    {
        /// <summary>Updates each active account from the service, each in a transaction of its own; how each went.</summary>
        IList<AccountUpdateInfo> UpdateActiveAccounts();
    }

    /// <summary>The settings the accounts' opportunities set are read again after them.</summary>
    public class ActiveAccountsUpdater : IActiveAccountsUpdater
    {
        private readonly IAccountUtility accountUtility;
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IGlobalSettingsService globalSettingsService;

        public ActiveAccountsUpdater(IAccountUtility accountUtility, ISessionContainerFactory sessionContainerFactory, IGlobalSettingsService globalSettingsService)
        {
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.globalSettingsService = globalSettingsService ?? throw new ArgumentNullException(nameof(globalSettingsService));
        }

        public IList<AccountUpdateInfo> UpdateActiveAccounts()
        {
            var infos = new List<AccountUpdateInfo>();
            // A failing account is logged and recorded with its exception, and the loop goes on to
            // the next one. A success is recorded with a null exception, so the list holds one
            // entry per active account, in the order given.
            foreach (var account in accountUtility.GetActiveAccounts())
            {
                try
                {
                    // A fresh container is taken and disposed for each account. The update service
                    // is resolved from it, so the update works in that container's session.
                    using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer(false))
                        sessionContainer.Get<IAccountUpdateService>().Update(account, account.ServerName, account.Certificate, account.MriCode);
                    infos.Add(new AccountUpdateInfo(account, null));
                }
                catch (Exception exception)
                {
                    log.Error($"Не удалось обновить учетную запись '{account.Title}'", exception);
                    infos.Add(new AccountUpdateInfo(account, exception));
                }
            }
            // The settings are read again once, after every account, whether or not some updates
            // failed.
            globalSettingsService.Update();
            return infos;
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }

    /// <summary>A mark of the docflow lists received (table AccountPackageMarks).</summary>
    public class AccountPackageMark
    {
        public AccountPackageMark()
        {
            // The Id is made on construction, because the mapping's Assigned generator takes the
            // id from the object instead of generating one.
            Id = Guid.NewGuid();
        }

        public virtual Guid Id { get; protected set; }
        public virtual Guid AccountId { get; set; }
        public virtual DCType DCType { get; set; }
        public virtual string Mark { get; set; }
    }

    public class AccountPackageMarkMapping : ClassMapping<AccountPackageMark>
    {
        public AccountPackageMarkMapping()
        {
            Table("AccountPackageMarks");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.AccountId, m => m.NotNullable(true));
            Property(x => x.DCType, m => m.NotNullable(true));
            Property(x => x.Mark);
        }
    }

    public class AccountPackageMarkService : IAccountPackageMarkService
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public AccountPackageMarkService(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        /// <summary>
        /// A missing row and a stored null or empty mark both count as empty.
        /// </summary>
        public bool IsPackageMarkEmpty(IAccount account, DCType dcType) => string.IsNullOrEmpty(GetPackageMark(account, dcType));

        public string GetPackageMark(IAccount account, DCType dcType)
        {
            // The mark is read in a plain session container; the result is null when no row exists
            // for the account and type.
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return Find(sessionContainer.Get<INHibernateService>(), account, dcType)?.Mark;
        }

        public void SetPackageMark(IAccount account, DCType dcType, string mark)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                // Each account and type is meant to have one row. An existing row has its mark
                // overwritten; otherwise a new row with a fresh Id is created. A null mark is
                // stored as null, which IsPackageMarkEmpty reads as empty.
                var packageMark = Find(nhibernateService, account, dcType) ?? new AccountPackageMark {AccountId = account.Id, DCType = dcType};
                packageMark.Mark = mark;
                nhibernateService.SaveOrUpdate(packageMark);
            }
        }

        private static AccountPackageMark Find(INHibernateService nhibernateService, IAccount account, DCType dcType)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            // A null account throws before any query is made. The first row matching both the
            // account's Id and the type is taken.
            return nhibernateService.GetAll<AccountPackageMark>().FirstOrDefault(mark => mark.AccountId == account.Id && mark.DCType == dcType);
        }
    }
}
