using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Tools.DbService;

namespace TelnoVik.LIT.KELite.Core.DatabaseFixes
{
    /// <summary>
    /// Repairs tax-service organizations left without an account (their account removed, or none set): the docflows
    /// of such an organization move to the organization with the same INN and KPP that an account still has, and
    /// the orphan is removed once no docflow refers to it. An orphan that docflows need and no account has stays.
    /// </summary>
    public class OrphanFnsOrganizationsFix
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OrphanFnsOrganizationsFix));
        private readonly ISqlService sqlService;

        public OrphanFnsOrganizationsFix(IDbService dbService)
        {
            if (dbService == null) throw new ArgumentNullException(nameof(dbService));
            sqlService = dbService as ISqlService ?? throw new ArgumentException("Исправлять можно только базу данных программы", nameof(dbService));
        }

        /// <summary>Repairs the orphans; returns how many were removed.</summary>
        public int Execute()
        {
            var removed = 0;
            var orphans = sqlService.Query("select o.Id, o.Inn, o.Kpp from Organizations o left join Accounts a on a.Id = o.AccountId where a.Id is null");
            foreach (var orphan in orphans)
            {
                var orphanId = ToGuid(orphan[0]);
                var match = sqlService.Query("select o.Id from Organizations o join Accounts a on a.Id = o.AccountId where o.Inn = @inn and o.Kpp = @kpp",
                                             new Dictionary<string, object> {{"@inn", orphan[1]}, {"@kpp", orphan[2]}})
                                      .Select(row => ToGuid(row[0]))
                                      .Cast<Guid?>()
                                      .FirstOrDefault();
                if (match != null)
                    sqlService.Execute("update DCs set OrganizationId = @to where OrganizationId = @from",
                                       new Dictionary<string, object> {{"@to", match.Value}, {"@from", orphanId}});
                var referring = Convert.ToInt64(sqlService.Query("select count(*) from DCs where OrganizationId = @id", IdParameter(orphanId))[0][0]);
                if (referring > 0)
                {
                    log.Warn($"Организация {orphanId} без учетной записи оставлена: на нее ссылаются документообороты ({referring})");
                    continue;
                }
                sqlService.Execute("delete from Organizations where Id = @id", IdParameter(orphanId));
                removed++;
            }
            return removed;
        }

        private static Dictionary<string, object> IdParameter(Guid id) => new Dictionary<string, object> {{"@id", id}};

        private static Guid ToGuid(object value) => value is Guid guid ? guid : new Guid(Convert.ToString(value));
    }
}
