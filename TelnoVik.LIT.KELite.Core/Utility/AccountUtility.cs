// TelnoVik.LIT.KELite.Core.Utility: the program's accounts, read and changed each in a session container of its own.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Utility
{
    public interface IAccountUtility
    {
        /// <summary>The accounts that have a head organization (the others are not set up yet).</summary>
        IAccount[] GetAccounts();
        /// <summary>The accounts with a head organization that are not switched off.</summary>
        IAccount[] GetActiveAccounts();
        IAccount[] GetAllIncludingHeadless();
        /// <summary>The account with the id; null when there is none.</summary>
        IAccount FindAccount(Guid accountId);
        /// <summary>Switches the account off or on.</summary>
        void Update(Guid accountId, bool disabled);
    }

    public class AccountUtility : IAccountUtility
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public AccountUtility(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public IAccount[] GetAccounts() => GetAllIncludingHeadless().Where(account => account.FindHeadOrganization() != null).ToArray();

        public IAccount[] GetActiveAccounts() => GetAccounts().Where(account => !account.Disabled).ToArray();

        public IAccount[] GetAllIncludingHeadless()
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().GetAll<Account>().Select(account => account.Loaded())
                                       .OrderBy(account => account.Title, StringComparer.CurrentCultureIgnoreCase).Cast<IAccount>().ToArray();
        }

        public IAccount FindAccount(Guid accountId)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().Get<Account>(accountId).Loaded();
        }

        public void Update(Guid accountId, bool disabled)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var account = nHibernateService.Get<Account>(accountId) ?? throw new ArgumentException($"No account {accountId}", nameof(accountId));
                account.Disabled = disabled;
                nHibernateService.SaveOrUpdate(account);
            }
        }
    }
}
