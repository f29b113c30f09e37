// TelnoVik.LIT.KELite.Core.Utility: entities read in a session container and used after it is gone, by windows and jobs.
using NHibernate;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Utility
{
    internal static class Loading
    {
        /// <summary>Reads what the account's callers reach (its organizations) while the session is still open.</summary>
        public static Account Loaded(this Account account)
        {
            if (account == null) return null;
            NHibernateUtil.Initialize(account.Organizations);
            NHibernateUtil.Initialize(account.PfrOrganizationList);
            return account;
        }

        /// <summary>
        /// Reads what the docflow's callers reach (its documents with their content and signatures, organization and account) while the
        /// session is still open.
        /// </summary>
        public static DC Loaded(this DC dc)
        {
            if (dc == null) return null;
            NHibernateUtil.Initialize(dc.Documents);
            foreach (var document in dc.Documents)
            {
                document.HasContent();
                NHibernateUtil.Initialize(document.SignatureList);
            }
            NHibernateUtil.Initialize(dc.Organization);
            (dc.Organization?.Account as Account).Loaded();
            return dc;
        }

        /// <summary>Reads what the callers of a docflow not received reach (its transactions and account) while the session is still open.</summary>
        public static BadDCInfo Loaded(this BadDCInfo info)
        {
            if (info == null) return null;
            NHibernateUtil.Initialize(info.Transactions);
            info.Account.Loaded();
            return info;
        }
    }
}
