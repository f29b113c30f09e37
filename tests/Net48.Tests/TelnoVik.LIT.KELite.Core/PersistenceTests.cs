/*
 * Tests the core's persistence against a local database file in a temporary folder. The file
 * defines its own docflow and document subclasses, with mappings, so queries can filter on report
 * fields. Each test builds a database setting, a SQL service over it, and a container whose
 * session factory provider reads that same setting. CreateDatabase has to run before any session
 * is opened, because it creates the schema. The tests cover schema creation and the version check,
 * account round trips, query builder expressions and counts, raw SQL scalars, the orphan
 * organization fix, and how committed and plain session containers treat writes and failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NHibernate;
using NHibernate.Loader.Custom;
using NHibernate.Mapping.ByCode.Conformist;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.DatabaseFixes;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Updater;
using Xunit;

namespace Tests.KELiteCore
{
    /// <summary>A docflow kind of the tests' own, mapped on the core's base model as the kinds of the program are.</summary>
    public class TestReportDC : DC
    {
        public override DCType DCType => DCType.Pfr;
        /// <summary>
        /// Status 0 shows as New, and any other value shows as Sent.
        /// </summary>
        public override DCUIStatus UIStatus => Status == 0 ? CommonDCUIStatuses.New : CommonDCUIStatuses.Sent;
    }

    public class TestLetterDC : DC
    {
        public override DCType DCType => DCType.Letter;
        public override DCUIStatus UIStatus => CommonDCUIStatuses.New;
    }

    public class TestReportDocument : Document
    {
        /// <summary>
        /// Each Field ties the document type, a property name and its CLR type together. The query
        /// builder tests use these to filter docflows by their document's columns.
        /// </summary>
        public static readonly Field BeginPeriodField = new Field(typeof(TestReportDocument), nameof(BeginPeriod), typeof(DateTime));
        public static readonly Field EndPeriodField = new Field(typeof(TestReportDocument), nameof(EndPeriod), typeof(DateTime));
        public static readonly Field RegNumberField = new Field(typeof(TestReportDocument), nameof(RegNumber), typeof(string));

        public virtual DateTime BeginPeriod { get; set; }
        public virtual DateTime EndPeriod { get; set; }
        public virtual string RegNumber { get; set; }
    }

    public class TestReportDCMapping : SubclassMapping<TestReportDC>
    {
        public TestReportDCMapping() => DiscriminatorValue(nameof(TestReportDC));
    }

    public class TestLetterDCMapping : SubclassMapping<TestLetterDC>
    {
        public TestLetterDCMapping() => DiscriminatorValue(nameof(TestLetterDC));
    }

    /// <summary>
    /// Maps all three properties, so they are columns the field expressions above can query.
    /// </summary>
    public class TestReportDocumentMapping : SubclassMapping<TestReportDocument>
    {
        public TestReportDocumentMapping()
        {
            DiscriminatorValue(nameof(TestReportDocument));
            Property(x => x.BeginPeriod);
            Property(x => x.EndPeriod);
            Property(x => x.RegNumber);
        }
    }

    /// <summary>The core's persistence on a temporary SQLite file (the local database file setting), through the session containers.</summary>
    public class PersistenceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "kelite-db-" + Guid.NewGuid().ToString("N"));
        private readonly DbSetting setting;
        private readonly ISqlService sqlService;
        private readonly Container container = new Container();

        public PersistenceTests()
        {
            // Setting is a field, and the provider's lambda below reads it when called, so the SQL
            // service and the sessions work on the same database file.
            setting = new DbSetting {ServerType = ServerTypes.MsSqlce, DataSource = Path.Combine(folder, "KELite.sdf")};
            sqlService = new DbServiceFactory().CreateSqlService(setting);
            container.RegisterInstance<ISessionFactoryProvider>(new DbSettingSessionFactoryProvider(() => setting));
        }

        public void Dispose()
        {
            container.Dispose();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// The callback returns true, so the database is created when it is missing, and the
        /// session container factory is then resolved for the tests.
        /// </summary>
        private ISessionContainerFactory CreateDatabase()
        {
            new DbUpdatesLogic(sqlService).InitDbAndCheckVersion(() => true);
            return container.Get<ISessionContainerFactory>();
        }

        /// <summary>
        /// The login is the lower-cased title, so "Бухгалтер" becomes "бухгалтер". The committed
        /// container saves the account with all its organizations when the using block ends.
        /// </summary>
        private Account SaveAccount(ISessionContainerFactory factory, string title, params Organization[] organizations)
        {
            var account = new Account {Title = title, Login = title.ToLowerInvariant(), ServerName = "kelite.local", MriCode = "7700"};
            foreach (var organization in organizations)
                account.AddOrganization(organization);
            using (var session = factory.GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(account);
            return account;
        }

        [Fact]
        public void NewDatabaseFileIsCreatedWithSchemaAndVersionAndOpensAgain()
        {
            // The callback counts how often it is asked, and it always agrees, since asked is at
            // least 1 after the increment.
            var asked = 0;
            new DbUpdatesLogic(sqlService).InitDbAndCheckVersion(() => ++asked > 0);

            Assert.Equal(1, asked);
            Assert.True(File.Exists(setting.DataSource));
            foreach (var table in new[] {"DCs", "Documents", "Organizations", "Signatures", "Accounts", "ComponentVersions"})
                Assert.True(sqlService.TableExists(table), table);
            Assert.Equal(DbUpdatesLogic.ProgramVersion, new DbUpdatesLogic(sqlService).FindDbVersion());

            // A second run, on a new SQL service over the existing file, does not ask again and
            // adds no second version row.
            new DbUpdatesLogic(new DbServiceFactory().CreateSqlService(setting)).InitDbAndCheckVersion(() => ++asked > 0);
            Assert.Equal(1, asked);
            Assert.Single(sqlService.Query("select ComponentVersion from ComponentVersions"));

            // A stored version that differs from the program's makes the check throw instead of
            // opening the database.
            sqlService.Execute("update ComponentVersions set ComponentVersion = @version", new Dictionary<string, object> {{"@version", "999.0"}});
            Assert.Throws<DbVersionException>(() => new DbUpdatesLogic(sqlService).InitDbAndCheckVersion(() => true));
        }

        [Fact]
        public void DeclinedCreationMakesNoDatabase()
        {
            // When the callback refuses, no database is left behind.
            new DbUpdatesLogic(sqlService).InitDbAndCheckVersion(() => false);

            Assert.False(sqlService.HasDatabase());
        }

        [Fact]
        public void AccountWithOrganizationsIsSavedAndReadBack()
        {
            var factory = CreateDatabase();
            // Both organizations share an INN but differ in KPP, so FindOrganization must use both
            // parts to return the branch.
            var head = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "Ромашка", IsHead = true};
            var branch = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770102001", Title = "Ромашка, филиал"};
            var saved = SaveAccount(factory, "Бухгалтер", head, branch);

            using (var session = factory.GetSessionContainer())
            {
                var account = session.Get<INHibernateService>().Get<Account>(saved.Id);
                Assert.Equal("Бухгалтер", account.Title);
                Assert.Equal(2, account.FnsOrganizations.GetAll().Length);
                Assert.Equal("Ромашка", account.GetHeadOrganization().Title);
                Assert.Equal("Ромашка, филиал", account.FindOrganization(new InnKpp("7701234567", "770102001")).Title);
                // The organization found by its OrganizationId points back to the very account
                // instance it was loaded with. An unknown id gives null.
                Assert.Same(account, account.FnsOrganizations.Get(branch.OrganizationId).GetAccount());
                Assert.Null(account.FnsOrganizations.Find(Guid.NewGuid()));
            }
        }

        [Fact]
        public void DocflowsAreFoundThroughTheQueryBuilderWithTheirCounts()
        {
            var factory = CreateDatabase();
            var romashka = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "Ромашка"};
            var lutik = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7707654321", Kpp = "770701001", Title = "Lutik"};
            SaveAccount(factory, "Бухгалтер", romashka, lutik);

            // Each report gets one document whose period ends three months after it begins, less a
            // day. A period starting on the first of a month therefore ends on the last day of the
            // third month.
            TestReportDC Report(Organization organization, int status, bool archived, DateTime sent, DateTime begin, string regNumber)
            {
                var dc = new TestReportDC {Organization = organization, Status = status, IsArchived = archived, SendTime = sent};
                dc.AddDocument(new TestReportDocument {FileName = "report-" + regNumber + ".xml", BeginPeriod = begin, EndPeriod = begin.AddMonths(3).AddDays(-1), RegNumber = regNumber, IsInitial = true});
                return dc;
            }

            // Statuses 0, 2 and 3 are set so the In and NotIn filters below split the reports. The
            // third report is archived, belongs to lutik and has a null registration number. The
            // letter is a separate docflow type.
            var first = Report(romashka, 0, false, new DateTime(2024, 4, 10), new DateTime(2024, 1, 1), "087-101-000001");
            var second = Report(romashka, 2, false, new DateTime(2024, 7, 5), new DateTime(2024, 4, 1), "087-101-000002");
            var third = Report(lutik, 3, true, new DateTime(2024, 7, 20), new DateTime(2024, 4, 1), null);
            var letter = new TestLetterDC {Organization = lutik, SendTime = new DateTime(2024, 7, 21)};
            using (var session = factory.GetSessionCommitedContainer())
                foreach (var dc in new DC[] {first, second, third, letter})
                    session.Get<INHibernateService>().SaveOrUpdate(dc);

            using (var session = factory.GetSessionContainer())
            {
                var nh = session.Get<INHibernateService>();
                // Looks up Pfr docflows, at most 100 of them, matching the expression.
                IList<Guid> Find(DbExpression expression) => nh.Find(DCType.Pfr, 100, expression);

                // The three reports come back in the reverse of both their send times and their
                // save order.
                Assert.Equal(new[] {third.Id, second.Id, first.Id}, Find(DbExpression.True));
                // The limit of 2 cuts the same list down to its first two entries.
                Assert.Equal(new[] {third.Id, second.Id}, nh.Find(DCType.PFRReport, 2, DbExpression.True));
                // AnyExpression with Like matches every docflow of the type, while the NotLike
                // form below matches none.
                Assert.Equal(new[] {letter.Id}, nh.Find(DCType.Letter, 100, DbExpression.AnyExpression(SqlOperator.Like)));
                Assert.Empty(Find(DbExpression.AnyExpression(SqlOperator.NotLike)));
                Assert.Equal(new[] {third.Id, second.Id}, Find(DbExpression.InExpression(DC.StatusField, new[] {2, 3})));
                Assert.Equal(new[] {first.Id}, Find(DbExpression.NotInExpression(DC.StatusField, new[] {2, 3})));
                // The window from the start of July up to, but not including, its sixth day holds
                // only the second report's send time. The first was sent earlier and the third
                // later.
                Assert.Equal(new[] {second.Id}, Find(DbExpression.LogicExpression(LogicOperator.And,
                    DbExpression.FieldExpression(DC.SendTimeField, SqlOperator.GreaterOrEqual, new DateTime(2024, 7, 1)),
                    DbExpression.FieldExpression(DC.SendTimeField, SqlOperator.Less, new DateTime(2024, 7, 6)))));
                // The second and third reports share the same quarter period, so both match, while
                // the first report's earlier period does not.
                Assert.Equal(new[] {third.Id, second.Id}, Find(DbExpression.LogicExpression(LogicOperator.And,
                    DbExpression.FieldExpression(TestReportDocument.BeginPeriodField, SqlOperator.Inset, new DateTime(2024, 4, 1)),
                    DbExpression.FieldExpression(TestReportDocument.EndPeriodField, SqlOperator.Inset, new DateTime(2024, 6, 30)))));
                // A leading % matches the registration number by its suffix, so only the one
                // ending in 000002 is found.
                Assert.Equal(new[] {second.Id}, Find(DbExpression.FieldExpression(TestReportDocument.RegNumberField, SqlOperator.Like, "%000002")));
                // IsEmptyExpression with an empty string matches the third report, whose
                // registration number was left null.
                Assert.Equal(new[] {third.Id}, Find(DbExpression.IsEmptyExpression(TestReportDocument.RegNumberField, string.Empty)));
                // UpperSqlFunction upper-cases the title before the Contains check. Lutik becomes
                // LUTIK, which contains "UTI".
                Assert.Equal(new[] {third.Id}, Find(DbExpression.FieldExpression(Organization.TitleField, SqlOperator.Contains, "UTI", new UpperSqlFunction())));
                // Or with False comes down to the INN test alone, which finds both reports of
                // romashka.
                Assert.Equal(new[] {second.Id, first.Id}, Find(DbExpression.LogicExpression(LogicOperator.Or,
                    DbExpression.FieldExpression(Organization.InnField, SqlOperator.Equals, "7701234567"),
                    DbExpression.False)));

                var archived = DbExpression.FieldExpression(DC.IsArchivedField, SqlOperator.Equal, true);
                // The last argument makes the selection distinct. Here all four docflows have
                // distinct Ids, and one of them is archived.
                Assert.Equal(1, nh.SelectCount(new[] {DC.IdField}, typeof(DC), archived, true));
                Assert.Equal(4, nh.SelectCount(new[] {DC.IdField}, typeof(DC), DbExpression.True, true));
                Assert.Equal(new[] {"Lutik", "Ромашка"}, nh.Select<object>(new[] {Organization.TitleField}, typeof(Organization), DbExpression.True, true).Cast<string>().OrderBy(title => title));
                // Three report documents hold only two different BeginPeriod values, so the
                // distinct count is 2.
                Assert.Equal(2, nh.SelectCount(new[] {TestReportDocument.BeginPeriodField}, typeof(TestReportDocument), DbExpression.True, true));
            }
        }

        [Fact]
        public void ExecuteSqlQueryReturnsItsScalars()
        {
            var factory = CreateDatabase();
            var organization = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "Ромашка"};
            var account = SaveAccount(factory, "Бухгалтер", organization);
            var dc = new TestReportDC {Organization = organization};
            dc.AddDocument(new Document {FormName = "СЗВ-М"});
            dc.AddDocument(new Document {FormName = "ОДВ-1"});

            using (var session = factory.GetSessionCommitedContainer())
            {
                var nh = session.Get<INHibernateService>();
                nh.SaveOrUpdate(dc);
                // The account filter is built as raw SQL text, with the Id list written by
                // GuidsToSqlString.
                var accounts = "Organizations.AccountId in (" + TextHelper.GuidsToSqlString(new[] {account.Id}) + ")";
                var ids = nh.ExecuteSqlQuery("select distinct DCs.Id as Id from DCs join Organizations on DCs.OrganizationId = Organizations.Id where " + accounts,
                                             new[] {new ScalarReturn(NHibernateUtil.Guid, "Id")}, true).Cast<Guid>();
                Assert.Equal(new[] {dc.Id}, ids);
                // Of the two documents only one has that form name, so exactly one docflow is
                // counted. Each ScalarReturn names the column alias and the NHibernate type used
                // to read it.
                var count = (int)nh.ExecuteSqlQuery("select count(Id) as count from (select distinct DCs.Id as Id from DCs join Documents on DCs.Id = Documents.DCId where Documents.FormName = 'СЗВ-М') as temp",
                                                    new[] {new ScalarReturn(NHibernateUtil.Int32, "count")})[0];
                Assert.Equal(1, count);
                // The "top 1" inner select limits the rows to one, so the outer count is 1.
                var first = (int)nh.ExecuteSqlQuery("select count(Id) as count from (select top 1 DCs.Id as Id from DCs join Documents on DCs.Id = Documents.DCId) as temp",
                                                    new[] {new ScalarReturn(NHibernateUtil.Int32, "count")})[0];
                Assert.Equal(1, first);
            }
        }

        [Fact]
        public void OrphanOrganizationsFixRepairsTheDatabase()
        {
            var factory = CreateDatabase();
            var living = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "Ромашка"};
            SaveAccount(factory, "Бухгалтер", living);
            // The twin repeats the living organization's INN and KPP but has no account. Unused
            // has no account and no docflow, while needed has no account but a docflow refers to
            // it.
            var twin = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "Ромашка (старая)"};
            var unused = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7707654321", Kpp = "770701001", Title = "Лютик"};
            var needed = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7709999999", Kpp = "770901001", Title = "Василек"};
            var movedDC = new TestReportDC {Organization = twin};
            var keptDC = new TestReportDC {Organization = needed};
            using (var session = factory.GetSessionCommitedContainer())
            {
                var nh = session.Get<INHibernateService>();
                foreach (var entity in new object[] {twin, unused, needed, movedDC, keptDC})
                    nh.SaveOrUpdate(entity);
            }

            // Returns 2, which matches the two organizations that are gone afterwards: twin and
            // unused.
            Assert.Equal(2, new OrphanFnsOrganizationsFix(new DbServiceFactory().CreateSqlService(setting)).Execute());

            using (var session = factory.GetSessionContainer())
            {
                var nh = session.Get<INHibernateService>();
                Assert.Equal(new[] {living.Id, needed.Id}.OrderBy(id => id), nh.GetAll<Organization>().Select(o => o.Id).OrderBy(id => id));
                // The twin's docflow is moved to the living organization with the same INN and
                // KPP. The needed organization stays with its docflow.
                Assert.Equal(living.Id, nh.Get<TestReportDC>(movedDC.Id).Organization.Id);
                Assert.Equal(needed.Id, nh.Get<TestReportDC>(keptDC.Id).Organization.Id);
            }
        }

        [Fact]
        public void CommittedSessionContainerCommitsOnDisposeAndKeepsNothingWhenTheWorkFails()
        {
            var factory = CreateDatabase();
            var kept = new Account {Title = "Сохраненная"};
            var lost = new Account {Title = "Потерянная"};
            var read = new Account {Title = "Только чтение"};

            // This committed container is given false and still keeps its save, as the final read
            // shows.
            using (var session = factory.GetSessionCommitedContainer(false))
                session.Get<INHibernateService>().SaveOrUpdate(kept);
            void FailingWork()
            {
                using (var session = factory.GetSessionCommitedContainer())
                {
                    session.Get<INHibernateService>().SaveOrUpdate(lost);
                    // A second row for the component the schema's version is kept under: writing it fails.
                    session.Get<ISession>().Save(new ComponentVersionRecord {ComponentName = DbUpdatesLogic.ComponentName, Version = "1.0"});
                }
            }
            // The failed save of the second version row rolls back the whole session, so the lost
            // account is not stored either.
            Assert.ThrowsAny<HibernateException>(FailingWork);
            // A plain session container does not commit, so this save is not kept.
            using (var session = factory.GetSessionContainer())
                session.Get<INHibernateService>().SaveOrUpdate(read);

            using (var session = factory.GetSessionContainer())
            {
                // Within one session container the same service instance is returned on each Get.
                // Only the account from the first container is in the database.
                Assert.Same(session.Get<INHibernateService>(), session.Get<INHibernateService>());
                Assert.Equal(new[] {"Сохраненная"}, session.Get<INHibernateService>().GetAll<Account>().Select(account => account.Title));
            }
        }
    }
}
