// TelnoVik.LIT.KELite.Core.Service.Accounts: accounts added from the reporting service and kept up to date with it: the
// service's accounts a certificate gives, what of them the program keeps (the account, its organizations and their
// certificates), and the marks of the docflow lists already received for each account.
using System;
using Kontur.KELite.Api.Client.V1.Accounts.POCOs;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core.Service.Accounts
{
    /// <summary>An account of the service, and the program's account that is it (none when the program has not kept it).</summary>
    public class AccountGettingResult
    {
        public AccountGettingResult(AccountDto accountOnServer, IAccount accountInDB)
        {
            AccountOnServer = accountOnServer ?? throw new ArgumentNullException(nameof(accountOnServer));
            AccountInDB = accountInDB;
        }

        public AccountDto AccountOnServer { get; }

        public IAccount AccountInDB { get; }
    }

    /// <summary>What the program keeps of an account of the service.</summary>
    public class AccountDescription
    {
        public AccountDescription(string serverName, Certificate certificate, AccountDto accountOnServer, OrganizationDto[] organizations)
        {
            ServerName = serverName ?? throw new ArgumentNullException(nameof(serverName));
            Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
            AccountOnServer = accountOnServer ?? throw new ArgumentNullException(nameof(accountOnServer));
            Organizations = organizations ?? throw new ArgumentNullException(nameof(organizations));
        }

        public string ServerName { get; }

        /// <summary>The certificate the account signs in with.</summary>
        public Certificate Certificate { get; }

        public AccountDto AccountOnServer { get; }

        /// <summary>The account's organizations with their requisites and certificates.</summary>
        public OrganizationDto[] Organizations { get; }
    }

    public interface IAccountGetter
    {
        /// <summary>The service's accounts the certificate signs in to, but those the program already keeps with their head organization.</summary>
        AccountGettingResult[] GetForCreate(string serverName, Certificate certificate, IAccount[] existingAccounts);
    }

    public interface IAccountDescriptionService
    {
        /// <summary>The account of the service with its organizations, read signed in with the certificate.</summary>
        AccountDescription GetAccountDescription(string serverName, Certificate certificate, AccountDto accountOnServer);
    }

    public interface IAccountPersistService
    {
        /// <summary>Tells what is being done.</summary>
        event Action<string> Operation;

        /// <summary>Keeps the account: the one in the database (updated) or, when there is none, a new one.</summary>
        IAccount SaveOrUpdate(AccountDescription accountDescription, IAccount accountInDB);
    }

    public interface IAccountUpdateService
    {
        /// <summary>Tells what is being done.</summary>
        event Action<string> Operation;

        /// <summary>
        /// Reads the account again from the server with the certificate and keeps what it reads (and the MRI code);
        /// throws WrongAccountCertificateException when the certificate does not sign in to this account.
        /// </summary>
        IAccount Update(IAccount account, string serverName, Certificate certificate, string mriCode);
    }

    /// <summary>The certificate does not sign in to the account it was given for.</summary>
    public class WrongAccountCertificateException : Exception
    {
        public WrongAccountCertificateException(IAccount account, Exception innerException)
            : base($"Сертификат не принадлежит пользователю '{account?.Title}'", innerException)
        {
            Account = account;
        }

        public IAccount Account { get; }
    }

    /// <summary>How updating an account from the service went: the exception when it failed.</summary>
    public class AccountUpdateInfo
    {
        public AccountUpdateInfo(IAccount account, Exception exception)
        {
            Account = account ?? throw new ArgumentNullException(nameof(account));
            Exception = exception;
        }

        public IAccount Account { get; }

        public Exception Exception { get; }
    }

    /// <summary>An account as a list shows it: its name, its server and its head organization.</summary>
    public class AccountUI
    {
        public AccountUI(IAccount account)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            Title = account.Title;
            ServerName = account.ServerName;
            HeadOrganization = account.FindHeadOrganization()?.GetInnKpp().ToString();
        }

        public string Title { get; }
        public string ServerName { get; }
        public string HeadOrganization { get; }

        public override string ToString() => HeadOrganization == null ? $"{Title} ({ServerName})" : $"{Title}, {HeadOrganization} ({ServerName})";
    }

    /// <summary>
    /// The mark of the last docflow list received for an account and a kind of docflow (the timestamp the service gave it):
    /// the next list starts there.
    /// </summary>
    public interface IAccountPackageMarkService
    {
        /// <summary>True when no list has been received yet.</summary>
        bool IsPackageMarkEmpty(IAccount account, DCType dcType);

        /// <summary>The mark; null when there is none.</summary>
        string GetPackageMark(IAccount account, DCType dcType);

        void SetPackageMark(IAccount account, DCType dcType, string mark);
    }
}
