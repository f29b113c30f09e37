/*
 * Counts, tests for and lists PFR documents circulations (DCs) of given accounts whose decrypted
 * content is still to be sent or has already been sent. Each public method fills one of three SQL
 * templates with string.Format and runs it through the NHibernate service of a fresh session
 * container. The fixed status and form-name lists are built once in the static constructor.
 * Because static initialisation runs before any instance field initializer, the interpolated
 * templates already contain those lists when an instance exists. The counting templates take
 * placeholder {0} for the limit, {1} for the migrated flag and {2} for the account filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NHibernate;
using NHibernate.Loader.Custom;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm;

public class PfrMigratableDCsProvider : IPfrMigratableDCsProvider
{
    public PfrMigratableDCsProvider([NotNull] ISessionContainerFactory sessionContainerFactory)
    {
        this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
    }

    /// <summary>
    /// Returns the ids of letter and report DCs still marked as not sent (flag '0'). Every DC
    /// appears once because the query selects distinct ids.
    /// </summary>
    public IEnumerable<Guid> GetAllPotentiallyMigratableDCIdsFor(IEnumerable<IAccount> accounts)
    {
        using var sessions = sessionContainerFactory.GetSessionContainer();

        return sessions.Get<INHibernateService>()
                       .ExecuteSqlQuery(string.Format(selectMigratableDCIdsQuery,
                                                      GetAccountsClause(accounts)),
                                        new[] { new ScalarReturn(NHibernateUtil.Guid, "Id") },
                                        true)
                       .Cast<Guid>();
    }

    /// <summary>
    /// Letters whose decrypted content is not yet sent are counted by passing false as the migrated
    /// flag.
    /// </summary>
    public int CountMigratableLettersFor(IEnumerable<IAccount> accounts)
    {
        if(accounts == null)
            throw new ArgumentNullException(nameof(accounts));

        return ExecuteCountQuery(countPfrLettersQuery, accounts, false);
    }

    public int CountMigratableReportsFor(IEnumerable<IAccount> accounts)
    {
        if(accounts == null)
            throw new ArgumentNullException(nameof(accounts));

        return ExecuteCountQuery(countBpiReportsQuery, accounts, false);
    }

    /// <summary>
    /// Only asks whether at least one row exists, so the limit is "top 1" instead of "distinct".
    /// </summary>
    public bool HasMigratableLettersFor(IEnumerable<IAccount> accounts)
    {
        return ExecuteCountQuery(countPfrLettersQuery, accounts, false, true) > 0;
    }

    public bool HasMigratableReportsFor(IEnumerable<IAccount> accounts)
    {
        return ExecuteCountQuery(countBpiReportsQuery, accounts, false, true) > 0;
    }

    /// <summary>
    /// Passing true as the flag counts letters already marked as sent.
    /// </summary>
    public int CountMigratedLettersFor(IEnumerable<IAccount> accounts)
    {
        if(accounts == null)
            throw new ArgumentNullException(nameof(accounts));

        return ExecuteCountQuery(countPfrLettersQuery, accounts, true);
    }

    public int CountMigratedReportsFor(IEnumerable<IAccount> accounts)
    {
        if(accounts == null)
            throw new ArgumentNullException(nameof(accounts));

        return ExecuteCountQuery(countBpiReportsQuery, accounts, true);
    }

    /// <summary>
    /// The placeholders are filled in order: {0} the limit, {1} the flag as 1 or 0, {2} the account
    /// filter. The single scalar "count" from the first row is cast to int.
    /// </summary>
    private int ExecuteCountQuery(string query, IEnumerable<IAccount> accounts, bool selectMigrated, bool top1 = false)
    {
        using var sessions = sessionContainerFactory.GetSessionContainer();

        return (int)sessions.Get<INHibernateService>()
                            .ExecuteSqlQuery(string.Format(query,
                                                           GetLimitClause(top1),
                                                           GetDBBooleanValue(selectMigrated),
                                                           GetAccountsClause(accounts.NotNulls())),
                                             new[] { new ScalarReturn(NHibernateUtil.Int32, "count") })[0];
    }

    /// <summary>
    /// With "top 1" the inner select yields at most one row, so the count is 0 or 1. With
    /// "distinct", a DC joined to two matching documents still yields one row, so it is counted
    /// once.
    /// </summary>
    private static string GetLimitClause(bool top1)
    {
        return top1 ? "top 1" : "distinct";
    }

    /// <summary>
    /// SQL bit literal compared with Pfr_HasDecryptedContentSent.
    /// </summary>
    private string GetDBBooleanValue(bool value)
    {
        return value ? "1" : "0";
    }

    /// <summary>
    /// Builds the "AccountId in (...)" filter from the accounts' ids.
    /// </summary>
    private string GetAccountsClause(IEnumerable<IAccount> accounts)
    {
        var accountIds = TextHelper.GuidsToSqlString(accounts.Select(x => x.Id));
        // With no ids, "in ()" would not parse. "in (NULL)" parses and matches no row, so the
        // counts become 0 and the id list stays empty.
        if(accountIds == string.Empty)
            accountIds = "NULL";

        return $"Organizations.AccountId in ({accountIds})";
    }

    /// <summary>
    /// Doubled braces survive the $ interpolation as {0}, {1} and {2} for string.Format, while the
    /// two static clauses are inserted here. The inner join on Signatures drops documents that have
    /// no signature, even if the form-name test would match. Since the form-name list is "(NULL)",
    /// only the representative signature qualifies a bunch.
    /// </summary>
    private readonly string countBpiReportsQuery =
        $@"
select count(Id) as count
from (select {{0}} DCs.Id as Id
		from
			DCs
			JOIN Documents on DCs.Id = Documents.DCId
			JOIN Organizations on DCs.OrganizationId = Organizations.Id
			JOIN Signatures on Signatures.DocumentId = Documents.Id
		where
			(
				Signatures.signatureTypeName = 'pfrRepresentative'
				or Documents.FormName in {BPIFormNamesClause}
			)
			and Documents.Pfr_HasDecryptedContentSent = {{1}}
			and Documents.DocumentType = 'PFRBunchDocument'
			and DCs.OrganizationId is not null
			and {{2}}
			and DCs.DCType = 'PFRReportDC'
			and DCs.Status not in {PfrReportUnsuitableStatusesClause}) as temp";

    /// <summary>
    /// A plain verbatim string, so single braces are the string.Format placeholders. Letters with
    /// status 0 are left out.
    /// </summary>
    private readonly string countPfrLettersQuery = @"
select count(Id) as count
from (select {0} DCs.Id as Id
		from
			DCs
			JOIN Documents on DCs.Id = Documents.DCId
			JOIN Organizations on DCs.OrganizationId = Organizations.Id
		where
			Documents.Pfr_HasDecryptedContentSent = {1}
			and DCs.OrganizationId is not null
			and {2}
			and DCs.DCType = 'PfrLetterDC'
			and DCs.Status <> 0
	) as temp";

    /// <summary>
    /// This template has only the account filter as a placeholder, and the flag is fixed to '0'.
    /// Report DCs are filtered by status but not by signature or form name, so this list can hold
    /// reports that the report counts leave out.
    /// </summary>
    private readonly string selectMigratableDCIdsQuery =
        $@"
select
    distinct DCs.Id as Id
from
    DCs
        JOIN Organizations on DCs.OrganizationId = Organizations.Id
		join Documents on Documents.DCId = DCs.Id
where DCs.OrganizationId is not null
  and Documents.Pfr_HasDecryptedContentSent = '0'
  and {{0}}
  and ((DCs.DCType = 'PFRReportDC' and DCs.Status not in {PfrReportUnsuitableStatusesClause}) or
       (DCs.DCType = 'PfrLetterDC' and DCs.Status <> 0))";

    private static readonly string BPIFormNamesClause;
    private static readonly string PfrReportUnsuitableStatusesClause;

    static PfrMigratableDCsProvider()
    {
        // The code names no form of a bunch that qualifies without a representative's signature: the list is empty,
        // written as the accounts' filter writes one.
        BPIFormNamesClause = "(NULL)";
        // A report that never reached the fund has nothing there to move.
        var unsent = new[] { PFRReportDCStatus.NotChecked, PFRReportDCStatus.IsChecking, PFRReportDCStatus.HasErrors, PFRReportDCStatus.HasWarnings,
                             PFRReportDCStatus.Correct, PFRReportDCStatus.IsSending, PFRReportDCStatus.Error };
        // Each status is written as its integer value. Statuses valued 3 and 5, for example, would
        // give "(3, 5)", which is matched against the numeric Status column.
        PfrReportUnsuitableStatusesClause = "(" + string.Join(", ", unsent.Select(status => (int)status)) + ")";
    }

    private readonly ISessionContainerFactory sessionContainerFactory;
}
