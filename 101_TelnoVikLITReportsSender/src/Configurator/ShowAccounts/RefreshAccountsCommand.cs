/*
 * Runs the account update again for each given account inside one session container and returns an
 * empty result. Each account is updated with its own stored server name, certificate and MRI code.
 * A WrongAccountCertificateException for one account is logged and the loop moves on, while any
 * other exception stops the loop. The container is disposed when the method exits, whether it
 * returns normally or throws.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.GlobalSettingsService;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Commands;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using log4net;

    public class RefreshAccountsCommand : CommandWithResult<AccountsResult>
    {
        /// <summary>
        /// Gets the session container factory from the global KEContainer instance.
        /// </summary>
        public RefreshAccountsCommand(IEnumerable<AccountPresentation> accounts)
                : this(KEContainer.Instance.Get<ISessionContainerFactory>(), accounts)
        {
        }

        public RefreshAccountsCommand(ISessionContainerFactory sessionContainerFactory, IEnumerable<AccountPresentation> accounts)
                : base("Обновление списка организаций")
        {
            this.sessionContainerFactory = sessionContainerFactory;
            this.accounts = accounts;
        }

        #region Methods

        protected override AccountsResult ExecuteInternal()
        {
            using(var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer(false))
            {
                foreach(var account in this.accounts)
                {
                    try
                    {
                        var accountInternal = account.Account;
                        // The update service is resolved from the session container on every
                        // iteration.
                        sessionContainer.Get<IAccountUpdateService>().Update(accountInternal, accountInternal.ServerName, accountInternal.Certificate, accountInternal.MriCode);
                    }
                    catch(WrongAccountCertificateException exc)
                    {
                        log.Error(exc);
                    }
                }
                // Reached after all accounts, including those whose update failed and was logged.
                return new AccountsResult();
            }
        }

        #endregion Methods

        #region Fields

        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly IEnumerable<AccountPresentation> accounts;
        private readonly ISessionContainerFactory sessionContainerFactory;

        #endregion Fields
    }
}
