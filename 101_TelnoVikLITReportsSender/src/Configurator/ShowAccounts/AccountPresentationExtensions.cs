/*
 * Extension helpers that turn accounts into AccountPresentation objects, either one at a time or
 * as a list.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using System.Collections.Generic;
    using System.Linq;

    using TelnoVik.LIT.KELite.Core;
    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Service.Container;
    using TelnoVik.LIT.KELite.Core.Utility;
    using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.KELite.Tools.Extensions;
    using TelnoVik.LIT.ReportsSender.Tools;

    using log4net;

    using RoboContainer.Infection;

    public static class AccountPresentationExtensions
	{
		[CanBeNull]
		public static AccountPresentation ToPresentation([CanBeNull] this IAccount account)
		{
			// A null account yields null instead of a presentation.
			if(account == null)
				return null;
			return new AccountPresentation(account);
		}

		public static IList<AccountPresentation> ToPresentations(this IEnumerable<IAccount> accounts)
		{
			// Unlike ToPresentation, a null element is not skipped here; it goes straight to the
			// AccountPresentation constructor, which reads account.Id.
			return accounts.Select(account => new AccountPresentation(account)).ToList();
		}
	}
}
