/*
 * Starts a ReportingServer whose JSON settings hold one account with its organization. A settings
 * file then points the core's services, updates and database at that server and at a folder in the
 * temp directory, and the program's container is built on it. Tests add accounts the way one is
 * created from the server, edit the server's JSON between calls, and check what the core keeps and
 * what the server recorded in its request list. Certificates are self-signed RSA ones made with
 * BouncyCastle and put into the current user's personal store with their keys. The constructor's
 * order matters: the account certificate comes before the JSON that names it, and the server
 * before the settings file that carries its address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.AutoUpdate;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Service.Manager.CertificateUpdaters;
using TelnoVik.LIT.KELite.Core.Service.Manager.Fss;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using Xunit;
using Certificate = TelnoVik.LIT.Cryptography.Certificate;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace Tests.KELiteCore
{
    /// <summary>
    /// The core's services as the Reports sender runs them: the program's container on its settings file, which points at
    /// the reporting service's stand-in (started here on a free port); the certificates are made here and kept in the
    /// user's certificate store (Mono's X509Store) with their private keys, and taken out again.
    /// </summary>
    public class ServicesTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "kelite-services-" + Guid.NewGuid().ToString("N"));
        private readonly ReportingServer.ReportingServer service;
        /// <summary>
        /// Every certificate made through Store is kept here so that Dispose can take it out of the
        /// store and delete its key.
        /// </summary>
        private readonly List<StoredCertificate> certificates = new List<StoredCertificate>();
        private readonly Container container;
        /// <summary>
        /// A ten-digit INN made of "77" and eight random digits, new for each test class instance
        /// (Next excludes its upper bound). Every organization and certificate of the instance
        /// shares it.
        /// </summary>
        private readonly string inn = "77" + new Random().Next(10000000, 99999999);
        private readonly StoredCertificate accountCertificate;
        private readonly JObject serviceAccount;

        public ServicesTests()
        {
            // Made first because the service account below lists its thumbprint and carries its
            // serialized certificate.
            accountCertificate = Store("Бухгалтер " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(1));
            serviceAccount = new JObject
                {
                    ["portalUserId"] = Guid.NewGuid(), ["abonentId"] = Guid.NewGuid(), ["userId"] = Guid.NewGuid(), ["groupName"] = "Бухгалтерия",
                    ["signInCertificates"] = new JArray(accountCertificate.Thumbprint),
                    ["organizations"] = new JArray(Organization(Guid.NewGuid(), "770101001", "ООО \"Ромашка\"", true, accountCertificate.Certificate))
                };
            // The account list, minimal version and opportunities are the JSON that the tests
            // later change through service.Settings or serviceAccount.
            service = new ReportingServer.ReportingServer(new JObject
                {
                    ["accounts"] = new JArray(serviceAccount),
                    ["minimalVersion"] = "0.0.0.0",
                    ["opportunities"] = new JObject {["KELiteAllowToDeleteLocalDC"] = "true"}
                }, 0);
            var configuration = new ApplicationConfigurationLocation(Path.Combine(root, "Config"));
            var data = new ApplicationDataLocation(Path.Combine(root, "Data"));
            // Written after the server exists, since its Root fills the reporting, API and update
            // addresses. The proxy is turned off.
            File.WriteAllText(configuration.CoreSettingFile.GetPath(),
                              $@"<?xml version=""1.0"" encoding=""utf-8""?>
<KELiteCoreSettings>
  <MsSqlDbSetting><ServerType>MsSqlce</ServerType><DataSource>{Path.Combine(root, "Data", "KELite.sdf")}</DataSource></MsSqlDbSetting>
  <Services><ReportingUrl>{service.Root}</ReportingUrl><KELiteApiUrl>{service.Root}</KELiteApiUrl></Services>
  <AutoUpdateSettings><DefaultServerUrl>{service.Root}updates/</DefaultServerUrl></AutoUpdateSettings>
  <Proxy><Mode>NoProxy</Mode></Proxy>
</KELiteCoreSettings>");
            var settingsProvider = new KELiteCoreSettingsProvider(configuration, data);
            container = KELiteContainerConfigurator.Create(settingsProvider, configuration, data, new ApplicationLogsLocation(Path.Combine(root, "Logs")));
            UpdatesRunner.Run(null, true, settingsProvider.Settings.MsSqlDbSetting);
        }

        public void Dispose()
        {
            // The container, the server and every stored certificate are released before the
            // folder with the database is deleted.
            container.Dispose();
            service.Dispose();
            foreach (var certificate in certificates)
                certificate.Dispose();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void AnAccountIsAddedFromTheServiceWithItsOrganizationsAndCertificatesAndUpdated()
        {
            // Added with MRI code "7712", which the assertions below expect to find on the kept
            // account.
            var account = AddAccount("7712");

            var kept = container.Get<IAccountUtility>().FindAccount(account.Id);
            var head = kept.GetHeadOrganization();
            Assert.Equal("ООО \"Ромашка\"", kept.Title);
            Assert.Equal(accountCertificate.Certificate, kept.Certificate);
            Assert.Equal("7712", kept.MriCode);
            // The key kept for the account is expected to equal the one the server derives from
            // the same JSON.
            Assert.Equal(ReportingServer.ReportingServer.AccountKey(serviceAccount), kept.GetAccountKey().ToString());
            Assert.Equal(new InnKpp(inn, "770101001"), head.GetInnKpp());
            Assert.Equal(accountCertificate.Certificate, head.SignCertificate);
            // The FSS registration number comes from the organization's fssRequisites: the INN
            // followed by 0001.
            Assert.Equal(inn + "0001", head.FssRegNumber);
            // Only the head organization carries PFR requisites, so one PFR organization with one
            // number is expected.
            Assert.Equal(new[] {"087-101-000001"}, kept.PfrOrganizations.Single().RegNumbers);

            ((JArray)serviceAccount["organizations"]).Add(Organization(Guid.NewGuid(), "770102001", "Филиал", false, null));
            serviceAccount["organizations"][0]["fullName"] = "ООО \"Ромашка и К\"";
            // Updates with the kept server name and certificate and a new MRI code, "7713", which
            // replaces the old one.
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer(false))
                session.Get<IAccountUpdateService>().Update(kept, kept.ServerName, kept.Certificate, "7713");

            var updated = container.Get<IAccountUtility>().FindAccount(account.Id);
            Assert.Equal("ООО \"Ромашка и К\"", updated.Title);
            Assert.Equal(new[] {"770101001", "770102001"}, updated.FnsOrganizations.Select(o => o.Kpp).OrderBy(k => k));
            Assert.Equal("7713", updated.MriCode);
        }

        [Fact]
        public void ACertificateThatDoesNotSignInToTheAccountIsRefused()
        {
            var account = AddAccount(null);
            // A certificate that the account never lists for sign-in is expected to be refused on
            // update.
            var stranger = Store("Чужой " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(1));

            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer(false))
                Assert.Throws<WrongAccountCertificateException>(() =>
                    session.Get<IAccountUpdateService>().Update(account, account.ServerName, stranger.Certificate, null));
            // With the account already kept and passed among the existing ones, its own
            // certificate is expected to yield no account to create.
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer(false))
                Assert.Empty(session.Get<IAccountGetter>().GetForCreate(service.Root.ToString(), accountCertificate.Certificate,
                                                                         session.Get<IAccountManager>().GetAllIncludingHeadless()));
        }

        [Fact]
        public void TheActiveAccountsAreUpdatedWhenTheCoreStarts()
        {
            var account = AddAccount(null);
            // A second server account signs in with otherCertificate and is added. Its kept
            // certificate is then swapped for one the server doesn't list, so the start-up update
            // is expected to refuse that account.
            var otherCertificate = Store("Кассир " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(1));
            ((JArray)service.Settings["accounts"]).Add(new JObject
                {
                    ["portalUserId"] = Guid.NewGuid(), ["abonentId"] = Guid.NewGuid(), ["userId"] = Guid.NewGuid(),
                    ["signInCertificates"] = new JArray(otherCertificate.Thumbprint),
                    ["organizations"] = new JArray(Organization(Guid.NewGuid(), "770104001", "ООО \"Лютик\"", true, null))
                });
            var refused = AddAccount(null, otherCertificate);
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
            {
                var kept = session.Get<INHibernateService>().Get<Account>(refused.Id);
                kept.Certificate = Store("Отозванный " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(1)).Certificate;
                session.Get<INHibernateService>().SaveOrUpdate(kept);
            }
            ((JArray)serviceAccount["organizations"]).Add(Organization(Guid.NewGuid(), "770103001", "Новый филиал", false, null));

            // Expected to give one info per active account. A refusal comes as the info's
            // Exception and doesn't stop the first account from getting its new branch.
            var infos = container.Get<Func<IKELiteCore>>()().UpdateActiveAccounts();

            Assert.Null(infos.Single(info => info.Account.Id == account.Id).Exception);
            Assert.IsType<WrongAccountCertificateException>(infos.Single(info => info.Account.Id == refused.Id).Exception);
            Assert.Contains("770103001", container.Get<IAccountUtility>().FindAccount(account.Id).FnsOrganizations.Select(o => o.Kpp));
            // The opportunity put in the server's JSON at construction is expected to reach the
            // core's settings.
            Assert.True(container.Get<IKELiteCoreSettingsProvider>().Settings.KELiteAllowToDeleteLocalDC);
        }

        [Fact]
        public void TheLicenceIsReadAsRefusedAndEveryLicencedFeatureIsUnavailable()
        {
            AddAccount(null);
            // The server offers a Pro licence with every feature, yet the core is expected to read
            // it as no licence at all, after asking /opportunities.
            var opportunities = (JObject)service.Settings["opportunities"];
            opportunities["KELiteLicence"] = "KELite Pro";
            opportunities["KELiteLicencedFeatures"] = string.Join(",", Enum.GetNames(typeof(LicencedFeature)));

            var licence = container.Get<Func<IKELiteCore>>()().LicenceInfo;

            Assert.Equal("(без лицензии)", licence.MainWindowTitlePostFix);
            foreach (LicencedFeature feature in Enum.GetValues(typeof(LicencedFeature)))
                Assert.DoesNotContain(feature, licence.LicencedFeatures);
            Assert.Contains(service.Requests, request => request.EndsWith("/opportunities"));
        }

        [Fact]
        public void AnUpdateIsLookedUpAndReported()
        {
            var core = TelnoVik.LIT.KELite.Core.KELiteCore.CoreVersion;
            var newer = new Version(core.Major + 1, 2, 0, 0);
            service.Settings["minimalVersion"] = new Version(core.Major + 1, 0).ToString();
            service.Settings["versions"] = new JArray(Version(new Version(core.Major + 1, 1, 0, 0), "Отчёты в СФР"), Version(newer, "Письма"), Version(core, "Старое"));
            AutoUpdateInfo reported = null;
            var checker = container.Get<IAutoUpdatesChecker>();
            // The handler keeps the reported info so that it can be compared by reference with the
            // returned result.
            checker.KELiteUpdateRequired += (info, error) => reported = info;

            var found = container.Get<IAutoUpdateService>().CheckForUpdatesUsingDefaultServer();

            Assert.Equal(newer, found.BestVersionToUpdateTo.Version);
            Assert.Equal("Письма", found.BestVersionToUpdateTo.Features.Single().Description);
            Assert.Equal(3, found.VersionsData.Count);
            Assert.Same(found, reported);
            // The check is expected to ask need-update with the current core version in the path.
            Assert.Contains(service.Requests, request => request.EndsWith("/v1/need-update/" + core));
        }

        [Fact]
        public void AnFssCertificateIsAssignedToAnOrganization()
        {
            var account = AddAccount(null);
            // Three FSS certificates are stored. The first is the organization's, expired two days
            // ago, with a number ending 0002. The second has the organization's number ending 0001
            // and runs two years. The third belongs to another INN and runs three years. Only the
            // second is expected to be assigned.
            Store("Ромашка ФСС " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddDays(-2), inn, "770101001", inn + "0002");
            var fss = Store("Ромашка ФСС " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(2), inn, "770101001", inn + "0001");
            Store("Чужая ФСС " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(3), "7799999999", "779901001", "7799000001");

            Dictionary<InnKpp, FssCertificateAssigner.CertificateTag> assigned;
            var factory = container.Get<ISessionContainerFactory>();
            // Active accounts are read first, outside the committed session container in which the
            // assigner works.
            var activeAccounts = new AccountUtility(factory).GetActiveAccounts();
            using (var session = factory.GetSessionCommitedContainer(false))
                assigned = new FssCertificateAssigner(session.Get<INHibernateService>(), session.Get<IFssSubjectManager>(), session.Get<IOrganizationsManager>())
                    .AssignCertificates(activeAccounts, new CertificatesStore());

            var innKpp = new InnKpp(inn, "770101001");
            Assert.Equal(fss.Certificate, assigned[innKpp].Certificate);
            // The match is expected to be tagged as made by the FSS registration number.
            Assert.Equal("рег. номер ФСС", assigned[innKpp].Tag);
            Assert.Equal(fss.Certificate, container.Get<IAccountUtility>().FindAccount(account.Id).GetHeadOrganization().FssCertificate);
        }

        [Fact]
        public void UpdatedCertificatesAreReported()
        {
            // Ten days left; the account uses this certificate both to sign in and as the head
            // organization's FSS certificate.
            var expiring = Store("Иванов " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddDays(10));
            var account = new Account {Title = "Иванов", ServerName = service.Root.ToString(), Certificate = expiring.Certificate};
            account.AddOrganization(new TelnoVik.LIT.KELite.Core.Data.Subjects.Organization
                {
                    OrganizationId = Guid.NewGuid(), Inn = inn, Kpp = "770101001", Title = "Ромашка", IsHead = true, FssCertificateData = expiring.Certificate.Serialize()
                });
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(account);
            // Same common name and key pair, valid a year. The core is expected to take it as the
            // renewal for both uses, account first and FSS second.
            var renewal = Store(expiring.CommonName, DateTime.UtcNow.AddYears(1), keys: expiring.Keys);

            var updated = container.Get<Func<IKELiteCore>>()().UpdateCertificates();

            Assert.Equal(new[] {CertificateUsageType.PfxCertificate, CertificateUsageType.FssCertificate}, updated.Select(info => info.CertificateUsageType).ToArray());
            Assert.All(updated, info => Assert.Equal(renewal.Certificate, info.NewCertificate));
            var kept = container.Get<IAccountUtility>().FindAccount(account.Id);
            Assert.Equal(renewal.Certificate, kept.Certificate);
            Assert.Equal(renewal.Certificate, kept.GetHeadOrganization().FssCertificate);
        }

        /// <summary>The account as the Configurator adds it (AccountCreationService): read from the service with the certificate, then kept.</summary>
        private IAccount AddAccount(string mriCode, StoredCertificate signIn = null)
        {
            // The instance's account certificate is used unless another one is given.
            var certificate = (signIn ?? accountCertificate).Certificate;
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer(false))
            {
                var accountManager = session.Get<IAccountManager>();
                // Single throws unless the server's accounts for this certificate give exactly one
                // to create.
                var found = session.Get<IAccountGetter>().GetForCreate(service.Root.ToString(), certificate, accountManager.GetAllIncludingHeadless()).Single();
                var description = session.Get<IAccountDescriptionService>().GetAccountDescription(service.Root.ToString(), certificate, found.AccountOnServer);
                var account = session.Get<IAccountPersistService>().SaveOrUpdate(description, found.AccountInDB);
                // The MRI code is set on the account after it has been saved.
                accountManager.SetMriCode(account, mriCode);
                return account;
            }
        }

        /// <summary>
        /// Every organization gets the instance's INN and the FSS number INN+0001. Only the head
        /// gets pfrRequisites, with number 087-101-000001 and office code 087101. A null
        /// certificate becomes a JSON null.
        /// </summary>
        private JObject Organization(Guid id, string kpp, string name, bool head, Certificate certificate) => new JObject
            {
                ["id"] = id, ["inn"] = inn, ["kpp"] = kpp, ["fullName"] = name, ["isMainOrg"] = head,
                ["certificate"] = certificate == null ? null : new JObject {["rawData"] = certificate.Serialize()},
                ["fssRequisites"] = new JObject {["registrationNumber"] = inn + "0001"},
                ["pfrRequisites"] = head ? new JObject {["regNumbers"] = new JArray("087-101-000001"), ["upfrCode"] = "087101"} : null
            };

        /// <summary>
        /// One version entry with a single feature. The download address is built from the version
        /// on the loopback host and is never fetched by the tests shown.
        /// </summary>
        private static JObject Version(Version version, string feature) => new JObject
            {
                ["version"] = version.ToString(), ["downloadUrl"] = "http://127.0.0.1/KELite-" + version + ".exe", ["downloadSize"] = "48 МБ",
                ["features"] = new JArray(new JObject {["description"] = feature})
            };

        private StoredCertificate Store(string commonName, DateTime notAfter, string ownerInn = null, string ownerKpp = null, string fssRegNumber = null,
                                        AsymmetricCipherKeyPair keys = null)
        {
            // Each certificate is tracked for Dispose as soon as it is made.
            var certificate = new StoredCertificate(commonName, notAfter, ownerInn, ownerKpp, fssRegNumber, keys);
            certificates.Add(certificate);
            return certificate;
        }
    }

    /// <summary>
    /// A self-signed RSA certificate in the user's personal store with its private key. Mono keeps the key apart, in a key
    /// container named after the certificate's hash (of its to-be-signed part, by its signature's algorithm).
    /// </summary>
    public sealed class StoredCertificate : IDisposable
    {
        private readonly X509Certificate2 x509;
        private readonly RSACryptoServiceProvider key;

        public StoredCertificate(string commonName, DateTime notAfter, string inn, string kpp, string fssRegNumber, AsymmetricCipherKeyPair keys)
        {
            CommonName = commonName;
            var generator = new RsaKeyPairGenerator();
            // Keys are 1024 bits and are generated until Mono can attach them. Keys passed in that
            // fail the check are replaced, so a renewal shares keys only if they passed before.
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            while (keys == null || !AttachableByMono(keys))
                keys = generator.GenerateKeyPair();
            Keys = keys;
            // The name always has a CN. With an INN, the INN goes under one object identifier and
            // a text of KPP and FSS registration number under another; the FSS test expects the
            // organization to be matched from these.
            var oids = new List<DerObjectIdentifier> {X509Name.CN};
            var values = new List<string> {commonName};
            if (inn != null)
            {
                oids.Add(new DerObjectIdentifier("1.2.643.100.4"));
                values.Add(inn);
                oids.Add(new DerObjectIdentifier("1.2.840.113549.1.9.2"));
                values.Add($"KPP={kpp}/РегНомерФСС={fssRegNumber}");
            }
            var name = new X509Name(oids, values);
            var builder = new X509V3CertificateGenerator();
            // A random serial between 1 and int.MaxValue - 1.
            builder.SetSerialNumber(BigInteger.ValueOf(new Random().Next(1, int.MaxValue)));
            builder.SetIssuerDN(name);
            builder.SetSubjectDN(name);
            // A future notAfter starts validity a day ago. A past one, e.g. two days ago, starts a
            // year before it, so an expired certificate still spans one year.
            builder.SetNotBefore(notAfter > DateTime.UtcNow ? DateTime.UtcNow.AddDays(-1) : notAfter.AddYears(-1));
            builder.SetNotAfter(notAfter);
            builder.SetPublicKey(keys.Public);
            X509Certificate made = builder.Generate(new Asn1SignatureFactory("SHA256WithRSA", keys.Private));
            x509 = new X509Certificate2(made.GetEncoded());
            Certificate = new Certificate(x509);
            using (var sha256 = SHA256.Create())
                key = new RSACryptoServiceProvider(new CspParameters {KeyContainerName = BitConverter.ToString(sha256.ComputeHash(made.GetTbsCertificate())).Replace("-", "")});
            // The private key goes into that container and is kept there before the certificate is
            // added to the store, so the key is in place when Mono looks for it.
            key.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)keys.Private));
            key.PersistKeyInCsp = true;
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(x509);
            }
        }

        /// <summary>Mono's store gives a certificate no key whose numbers are shorter than their size (it keeps them without leading zeros).</summary>
        private static bool AttachableByMono(AsymmetricCipherKeyPair keys)
        {
            var key = (RsaPrivateCrtKeyParameters)keys.Private;
            var size = key.Modulus.BitLength;
            // For a 1024-bit modulus, the private exponent must exceed 1016 bits and DP, DQ and
            // QInv must each exceed 504 bits. In other words, none may fall short of its full
            // length by a byte or more.
            return key.Exponent.BitLength > size - 8 && new[] {key.DP, key.DQ, key.QInv}.All(number => number.BitLength > size / 2 - 8);
        }

        public string CommonName { get; }
        public AsymmetricCipherKeyPair Keys { get; }
        public Certificate Certificate { get; }
        public string Thumbprint => x509.Thumbprint;

        /// <summary>Takes the certificate out of the store and deletes its key.</summary>
        public void Dispose()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                // Removed through the same X509Certificate2 that was added.
                store.Remove(x509);
            }
            // Turning persistence off before Clear makes Clear delete the key container as well.
            key.PersistKeyInCsp = false;
            key.Clear();
        }
    }
}
