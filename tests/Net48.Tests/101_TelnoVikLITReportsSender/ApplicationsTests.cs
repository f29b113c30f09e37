/*
 * Runs the program's applications end to end through Runner.Run with command-line arguments, on
 * the program folder that ProgramHome prepares once per process, and checks their effects in the
 * database or in their windows. Drive handles modal windows: a Windows Forms timer ticks on the UI
 * thread while run() blocks, calling each step until it returns true. If a step throws or a minute
 * passes, Drive closes the top visible window on each tick. Steps find windows with Shown and
 * controls with Find, act through Fill and Press, and use Later when a click opens a modal window
 * that the next step must drive. Tests that need a fresh database swap the setting's DataSource
 * through InADatabaseOfItsOwn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.ReportsSender;
using TelnoVik.LIT.ReportsSender.Applications;
using TelnoVik.LIT.ReportsSender.Applications.Detectors;
using TelnoVik.LIT.ReportsSender.Configurator.AddAccount;
using TelnoVik.LIT.ReportsSender.Configurator.AddOrganization;
using TelnoVik.LIT.ReportsSender.Configurator.EditOrganization;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Settings.DbSettings;
using Tests.KELiteCore;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests.ReportsSender
{
    /// <summary>
    /// The applications, each started through <see cref="Runner.Run"/> as the program starts
    /// it, on the program's own folders (see <see cref="ProgramHome"/>); a window is driven through its own controls.
    /// </summary>
    public class ApplicationsTests
    {
        /// <summary>
        /// Every test instance makes sure a display exists and that the program folder, the
        /// settings and the service are ready; ProgramHome does its work only the first time.
        /// </summary>
        public ApplicationsTests()
        {
            TestDisplay.Ensure();
            ProgramHome.Ensure();
        }

        [Fact]
        public void UpdateCreatesTheDatabaseTheSettingsName()
        {
            InADatabaseOfItsOwn(() =>
                {
                    // /Update runs with -p against a database file name that does not exist yet,
                    // so the application has to create it.
                    Assert.True(Runner.Run(new[] {"/Update", "-p"}));

                    // Rows in ComponentVersions show that the schema was created.
                    Assert.NotEmpty(Database().Query("select * from ComponentVersions"));
                });
        }

        [Fact]
        public void FixDbRemovesTheOrganizationNoAccountHas()
        {
            // A random id, so the row cannot clash with organizations from other tests.
            var orphan = Guid.NewGuid().ToString();
            // The row goes into the shared database with no account referring to it.
            Database().Execute("insert into Organizations (Id, IsHead, Inn, Kpp, Title) values (@id, 0, '7701234560', '770199001', 'Сирота')",
                               new Dictionary<string, object> {{"@id", orphan}});

            Assert.True(Runner.Run(new[] {"/fixdb", "fnsOrgs"}));

            // The fixdb run with fnsOrgs is expected to have removed the row.
            Assert.Empty(Database().Query("select Id from Organizations where Id = @id", new Dictionary<string, object> {{"@id", orphan}}));
        }

        [Fact]
        public void AnUnknownNameStartsTheMainWindowAndNoApplicationIsMadeForTheUnknownOne()
        {
            // An unrecognized name falls back to the main window's application.
            Assert.Equal(ApplicationName.ReportsSender, ApplicationNameDetector.DetectFor(new[] {"/NoSuchApplication"}));
            // With both names given, FixDB is chosen, and the upper-case spelling shows that the
            // match ignores case.
            Assert.Equal(ApplicationName.FixDB, ApplicationNameDetector.DetectFor(new[] {"/FIXDB", "/Update"}));
            // No application exists for Unknown, so the factory throws.
            Assert.Throws<ArgumentException>(() => StandartApplicationFactory.CreateApplication(ApplicationName.Unknown));
        }

        [Fact]
        public void DbSettingsChecksTheDatabaseChosenAndKeepsIt()
        {
            // The dialog changes this shared settings object, so its data source and password are
            // noted here and restored in finally.
            var setting = KELiteCoreSettingsProvider.Instance.Settings.MsSqlDbSetting;
            var before = new {setting.DataSource, setting.EncodedPassword};
            var chosen = Path.Combine(ProgramHome.Root, "Data", "Chosen.sdf");
            try
            {
                // The single step fills both fields and presses save within one tick. If the
                // dialog is not shown yet, or save is still disabled, the step runs again on the
                // next tick.
                Drive(() => Assert.True(Runner.Run(new[] {"/DbSettings"})),
                      () => Shown<DbSettingsDialog>() is DbSettingsDialog dialog && Fill(dialog, "dbFileTextBox", chosen) && Fill(dialog, "passwordTextBox", "пароль") &&
                            Press(dialog, "buttonSave"));

                // The dialog writes the chosen file into the same settings object read above.
                Assert.Equal(chosen, setting.DataSource);
                // Database() now opens the chosen file, which is expected to hold the schema.
                Assert.NotEmpty(Database().Query("select * from ComponentVersions"));
            }
            finally
            {
                // Restored and saved, so later tests use the shared database again.
                setting.DataSource = before.DataSource;
                setting.EncodedPassword = before.EncodedPassword;
                KELiteCoreSettingsProvider.Instance.Save();
            }
        }

        [Fact]
        public void CreateAccountAddsTheAccountOfTheCertificateAndShowsItsOrganizations()
        {
            // The certificate gets a unique subject name and a year of validity, and it is
            // disposed when the test ends.
            using (var certificate = new StoredCertificate("Бухгалтер " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(1), "7701234560", "770101001", "7701234560", null))
            {
                // A unique organization name, so the row read from the list can only belong to
                // this test.
                var name = "ООО \"Ромашка " + Guid.NewGuid().ToString("N").Substring(0, 6) + "\"";
                ((JArray)ProgramHome.Service.Settings["accounts"]).Add(new JObject
                    {
                        ["portalUserId"] = Guid.NewGuid(), ["abonentId"] = Guid.NewGuid(), ["userId"] = Guid.NewGuid(),
                        ["signInCertificates"] = new JArray(certificate.Thumbprint),
                        ["organizations"] = new JArray(new JObject {["id"] = Guid.NewGuid(), ["inn"] = "7701234560", ["kpp"] = "770101001", ["fullName"] = name, ["isMainOrg"] = true})
                    });
                string firstColumn = null;

                Drive(() => Assert.True(Runner.Run(new[] {"/CreateAccount"})),
                      () =>
                          {
                              if (!(Shown<AddAccountForm>() is AddAccountForm form))
                                  return false;
                              // The certificate is set on the control directly rather than picked
                              // in a dialog.
                              Find<SelectCertificateMultilineControl>(form).SelectCertificateControl.Certificate = certificate.Certificate;
                              // The region list takes the service's root address as text.
                              return Fill(form, "regionListControl", ProgramHome.Service.Root.ToString()) && Press(form, "saveButton");
                          },
                      () =>
                          {
                              // The organizations list is virtual, and this step waits until it
                              // has items.
                              if (!(Shown<AccountsForm>() is AccountsForm form) || Find<OrganizationsListView>(form).VirtualListSize == 0)
                                  return false;
                              // The text of an item is its first column.
                              firstColumn = Find<OrganizationsListView>(form).Items[0].Text;
                              form.Close();
                              return true;
                          });

                Assert.Equal(name, firstColumn);
            }
        }

        [Fact]
        public void CreateAccountRefusesAWrongServerAndMriCodeWithMessagesAsHighAsTheirLine()
        {
            // Collects the texts of the error labels that are tall enough to show their text.
            var shown = new List<string>();

            Drive(() => Assert.True(Runner.Run(new[] {"/CreateAccount"})),
                  () =>
                      {
                          if (!(Shown<AddAccountForm>() is AddAccountForm form))
                              return false;
                          ((CheckBox)form.Controls.Find("checkBoxMriCode", true).Single()).Checked = true;
                          // An invalid address and a two-digit code, so both checks fail on save.
                          return Fill(form, "regionListControl", "not a server") && Fill(form, "textBoxMriCode", "12") && Press(form, "saveButton");
                      },
                  () =>
                      {
                          // The form stays open after the failed save. This step reads its labels
                          // and then closes it.
                          var form = Shown<AddAccountForm>();
                          // Mono draws no text in a label lower than its line.
                          shown.AddRange(new[] {"labelServer", "labelMriCode"}.Select(name => form.Controls.Find(name, true).Single())
                                                                              .Where(label => label.Height >= TextRenderer.MeasureText(label.Text, label.Font).Height)
                                                                              .Select(label => label.Text));
                          form.Close();
                          return true;
                      });

            // Both messages are expected in label order, which means each label has grown to the
            // height of its text.
            Assert.Equal(new[] {"Недопустимый адрес сервера", "Код МРИ должен содержать 4 цифры"}, shown);
        }

        [Fact]
        public void CreateAccountOfAUserAddedAlreadyShowsItsMessageOverTheWindowThatThenCloses()
        {
            // A KPP of its own keeps this account apart from the accounts of the other tests on
            // the shared service.
            using (var certificate = new StoredCertificate("Кассир " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(1), "7701234560", "770104001", "7701234560", null))
            {
                ((JArray)ProgramHome.Service.Settings["accounts"]).Add(new JObject
                    {
                        ["portalUserId"] = Guid.NewGuid(), ["abonentId"] = Guid.NewGuid(), ["userId"] = Guid.NewGuid(),
                        ["signInCertificates"] = new JArray(certificate.Thumbprint),
                        ["organizations"] = new JArray(new JObject {["id"] = Guid.NewGuid(), ["inn"] = "7701234560", ["kpp"] = "770104001", ["fullName"] = "ООО \"Василёк\"", ["isMainOrg"] = true})
                    });
                // Used by both runs: the first adds the user, and the second tries to add the same
                // user again.
                Func<bool> save = () =>
                    {
                        if (!(Shown<AddAccountForm>() is AddAccountForm form))
                            return false;
                        Find<SelectCertificateMultilineControl>(form).SelectCertificateControl.Certificate = certificate.Certificate;
                        return Fill(form, "regionListControl", ProgramHome.Service.Root.ToString()) && Press(form, "saveButton");
                    };
                string message = null;
                Drive(() => Assert.True(Runner.Run(new[] {"/CreateAccount"})),
                      save,
                      () =>
                          {
                              if (!(Shown<AccountsForm>() is AccountsForm form))
                                  return false;
                              form.Close();
                              return true;
                          });

                // The user added, it is added again.
                Drive(() => Assert.True(Runner.Run(new[] {"/CreateAccount"})),
                      save,
                      () =>
                          {
                              // The message box is found as a visible window owned by the adding
                              // window.
                              var box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.Owner is AddAccountForm);
                              if (box == null)
                                  return false;
                              // Mono's message box draws its text: it keeps it in a field.
                              message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                              // Clicking the first button found in the box closes it.
                              Find<Button>(box).PerformClick();
                              return true;
                          },
                      // The window closes once the command has ended: a close while it runs is refused and its dialog result reset.
                      () => Shown<AddAccountForm>() is AddAccountForm form && Press(form, "cancelButton") && form.DialogResult == DialogResult.Cancel);

                Assert.Equal("Все пользователи уже добавлены.", message);
            }
        }

        [Fact]
        public void ConfiguratorAddsTheAccountSavesTheRequisitesOfItsPensionFundOrganizationAndOpensAnOrganizationAdded()
        {
            using (var certificate = new StoredCertificate("Директор " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddYears(1), "7701234560", "770102001", "7701234560", null))
            {
                var name = "ООО \"Лютик " + Guid.NewGuid().ToString("N").Substring(0, 6) + "\"";
                ((JArray)ProgramHome.Service.Settings["accounts"]).Add(new JObject
                    {
                        ["portalUserId"] = Guid.NewGuid(), ["abonentId"] = Guid.NewGuid(), ["userId"] = Guid.NewGuid(),
                        ["signInCertificates"] = new JArray(certificate.Thumbprint),
                        ["organizations"] = new JArray(new JObject
                            {
                                ["id"] = Guid.NewGuid(), ["inn"] = "7701234560", ["kpp"] = "770102001", ["fullName"] = name, ["isMainOrg"] = true,
                                ["pfrRequisites"] = new JObject {["regNumbers"] = new JArray("087-101-000002"), ["upfrCode"] = "087101"}
                            })
                    });
                // Set once the add button has been clicked, so that later ticks do not click it
                // again while the adding window opens.
                var asked = false;
                string edited = null;

                Drive(() => Assert.True(Runner.Run(new[] {"/Configurator"})),
                      () =>
                          {
                              // With accounts kept already, the users and organizations window comes first.
                              if (Shown<AddAccountForm>() is AddAccountForm form)
                              {
                                  Find<SelectCertificateMultilineControl>(form).SelectCertificateControl.Certificate = certificate.Certificate;
                                  return Fill(form, "regionListControl", ProgramHome.Service.Root.ToString()) && Press(form, "saveButton");
                              }
                              if (Shown<AccountsForm>() is AccountsForm accounts && !asked)
                                  asked = Later(accounts, "addAccountButton");
                              // The step ends only when save is pressed on the adding window;
                              // clicking the add button alone does not end it.
                              return false;
                          },
                      () =>
                          {
                              // Waits until the adding window has closed and the accounts window
                              // is in front again.
                              if (!(Shown<AccountsForm>() is AccountsForm form) || Shown<AddAccountForm>() != null)
                                  return false;
                              var list = Find<OrganizationsListView>(form);
                              // The list is filled after the window shows: the organization is waited for.
                              var index = Enumerable.Range(0, list.VirtualListSize).Where(i => list.Items[i].Text == name).DefaultIfEmpty(-1).Single();
                              if (index < 0)
                                  return false;
                              // Selects the organization by the internal id held in the list's
                              // model. The edit button is clicked only once it is enabled.
                              Find<OrganizationsListControl>(form).SelectOrganization(list.ItemsModel[index].OrgInternalId);
                              return form.Controls.Find("buttonEditOrg", true).Single().Enabled && Later(form, "buttonEditOrg");
                          },
                      () =>
                          {
                              if (!(Shown<EditOrganizationForm>() is EditOrganizationForm form))
                                  return false;
                              ((SelectCertificateControl)form.Controls.Find("pfrChiefSelectCertificateControl", true).Single()).Certificate = certificate.Certificate;
                              // Saving stores the chief certificate, which is checked in the
                              // database at the end.
                              return Press(form, "saveButton");
                          },
                      () => Shown<EditOrganizationForm>() == null && Shown<AccountsForm>() is AccountsForm form && Later(form, "buttonAddOrg"),
                      () => Shown<AddOrganizationForm>() is AddOrganizationForm form && Fill(form, "nameTextBox", "Filial " + name) &&
                            Fill(form, "innTextBox", "7701234560") && Fill(form, "kppTextBox", "770103001") && Press(form, "saveButton"),
                      () =>
                          {
                              // The organization added is opened in its editor.
                              if (!(Shown<EditOrganizationForm>() is EditOrganizationForm form))
                                  return false;
                              // The label's text names the organization that the editor opened.
                              edited = form.Controls.Find("organizationNameLabel", true).Single().Text;
                              form.Close();
                              return true;
                          },
                      () =>
                          {
                              // The last step closes the accounts window once no editor is left
                              // open, which ends the run.
                              if (Shown<EditOrganizationForm>() != null || !(Shown<AccountsForm>() is AccountsForm form))
                                  return false;
                              form.Close();
                              return true;
                          });

                Assert.Equal("Filial " + name, edited);
                // Single fails unless exactly one PfrOrganizations row has the main organization's
                // name. Its UPFR code comes from the requisites the service returns.
                var saved = Database().Query("select UpfrCode, ChiefCertificateData from PfrOrganizations where Title = @title", new Dictionary<string, object> {{"@title", name}}).Single();
                Assert.Equal("087101", saved[0]);
                // The saved certificate data is compared byte for byte with the certificate's
                // serialized form.
                Assert.Equal(certificate.Certificate.Serialize(), (byte[])saved[1]);
            }
        }

        [Fact]
        public void ClosingTheMainWindowAfterAJobEndsTheRunWithTheJobWindowDisposed()
        {
            // A database of its own: its account is the only one whose documents are asked for.
            InADatabaseOfItsOwn(() =>
                {
                    // Prepares the new database before the account is saved into it.
                    UpdatesRunner.Run(null, true, null);
                    // The same certificate goes into the local account and, by thumbprint, into
                    // the service's account.
                    var certificate = Convert.FromBase64String(JobsTests.AccountCertificate);
                    var account = new Account
                        {
                            Title = "Бухгалтер", ServerName = ProgramHome.Service.Root.ToString(), CertificateData = certificate,
                            PortalUserId = Guid.NewGuid(), AbonentId = Guid.NewGuid(), UserId = Guid.NewGuid()
                        };
                    account.AddOrganization(new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "ООО Ромашка", IsHead = true});
                    ((JArray)ProgramHome.Service.Settings["accounts"]).Add(new JObject
                        {
                            ["portalUserId"] = account.PortalUserId, ["abonentId"] = account.AbonentId, ["userId"] = account.UserId,
                            ["signInCertificates"] = new JArray(new X509Certificate2(certificate).Thumbprint),
                            ["organizations"] = new JArray(new JObject {["id"] = account.Organizations.Single().OrganizationId, ["inn"] = "7701234567", ["kpp"] = "770101001", ["fullName"] = "ООО Ромашка", ["isMainOrg"] = true})
                        });
                    // Saved through the program's global container into the database that the
                    // settings now name.
                    using (var session = KEContainer.Instance.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                        session.Get<INHibernateService>().SaveOrUpdate(account);
                    JobBackgroundWorkerForm jobWindow = null;

                    // No arguments start the main window.
                    Drive(() => Assert.True(Runner.Run(new string[0])),
                          () => Shown<MainForm>() is MainForm main &&
                                main.BeginInvoke((Action)main.Menu.MenuItems.Cast<MenuItem>().SelectMany(menu => menu.MenuItems.Cast<MenuItem>())
                                                             .First(item => item.Text == "Отправить и получить").PerformClick) != null,
                          () =>
                              {
                                  // The job window is shown over the main window while the documents are asked for, then hidden.
                                  jobWindow = System.Windows.Forms.Application.OpenForms.OfType<JobBackgroundWorkerForm>().SingleOrDefault();
                                  // Waits until the job window exists, has an owner, and has been
                                  // hidden again.
                                  if (jobWindow?.Owner == null || jobWindow.Visible)
                                      return false;
                                  Shown<MainForm>().Close();
                                  return true;
                              });

                    // Left to the finalizer, it would be taken from its owner on the finalizer's thread: Mono ends the program there.
                    Assert.True(jobWindow.IsDisposed);
                });
        }

        /// <summary>Runs the test on a database file of its own that the settings name, then names the one before again.</summary>
        private static void InADatabaseOfItsOwn(Action test)
        {
            // Only the in-memory setting is changed here, and nothing is saved.
            var setting = KELiteCoreSettingsProvider.Instance.Settings.MsSqlDbSetting;
            var before = setting.DataSource;
            setting.DataSource = Path.Combine(ProgramHome.Root, "Data", Guid.NewGuid().ToString("N") + ".sdf");
            try
            {
                test();
            }
            finally
            {
                // Restored even when the test throws.
                setting.DataSource = before;
            }
        }

        /// <summary>
        /// Creates a new SQL service on each call, for whatever database the settings name at that
        /// moment.
        /// </summary>
        private static ISqlService Database() =>
            new DbServiceFactory().CreateSqlService(KELiteCoreSettingsProvider.Instance.Settings.MsSqlDbSetting);

        /// <summary>Runs the application while a timer takes the steps one after another, each until it is done; after a minute (or a step's failure) its windows are closed.</summary>
        internal static void Drive(Action run, params Func<bool>[] steps)
        {
            // The tick handler writes step and failure on the UI thread, and they are read after
            // run returns.
            var step = 0;
            Exception failure = null;
            // A single minute covers all the steps together.
            var deadline = DateTime.UtcNow.AddMinutes(1);
            // A Windows Forms timer fires through the message loop of the thread that created it.
            // That is this thread, which keeps pumping messages inside run().
            using (var timer = new Timer {Interval = 200})
            {
                timer.Tick += (sender, args) =>
                    {
                        try
                        {
                            // A step that returns false runs again on the next tick. Once every
                            // step has finished, the ticks only check for failure and the
                            // deadline.
                            if (step < steps.Length && steps[step]())
                                step++;
                        }
                        catch (Exception exception)
                        {
                            // Kept and asserted after run returns, so the exception does not
                            // escape into the message loop.
                            failure = exception;
                        }
                        // The window on top is closed at each tick, until the application ends.
                        if (failure != null || DateTime.UtcNow > deadline)
                            System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible)?.Close();
                    };
                timer.Start();
                // Blocks until the application ends. The timer ticks come through the message loop
                // that the application runs meanwhile.
                run();
            }
            // Checked only after the run, so no window is left open when an assert fails.
            Assert.Null(failure);
            // For example, if two of three steps finished before the deadline, step is 2 and this
            // assert fails.
            Assert.Equal(steps.Length, step);
        }

        /// <summary>
        /// Returns the first visible open form of the type, or null; hidden forms are skipped.
        /// </summary>
        private static TForm Shown<TForm>() where TForm : Form =>
            System.Windows.Forms.Application.OpenForms.OfType<TForm>().FirstOrDefault(form => form.Visible);

        /// <summary>
        /// Searches depth first: it checks direct children of the type, then each child's subtree
        /// in order, and returns null when nothing matches. Lazy enumeration stops at the first
        /// hit.
        /// </summary>
        private static TControl Find<TControl>(Control parent) where TControl : Control =>
            parent.Controls.OfType<TControl>().Concat(parent.Controls.Cast<Control>().Select(Find<TControl>)).FirstOrDefault(control => control != null);

        private static bool Fill(Control form, string name, string text)
        {
            // Single throws unless exactly one visible control has the name. Fill always returns
            // true, so it chains with && inside a step.
            form.Controls.Find(name, true).Single(control => control.Visible).Text = text;
            return true;
        }

        /// <summary>Presses the button once the step is over: the window it opens is one the next step drives.</summary>
        private static bool Later(Control form, string name)
        {
            var button = (Button)form.Controls.Find(name, true).Single();
            // BeginInvoke queues the click, so the tick handler returns first. The modal window
            // that the click opens then runs its own loop, and later ticks drive it through that
            // loop.
            form.BeginInvoke((Action)button.PerformClick);
            return true;
        }

        private static bool Press(Control form, string name)
        {
            var button = (Button)form.Controls.Find(name, true).Single();
            // A disabled button makes the step run again on the next tick.
            if (!button.Enabled)
                return false;
            button.PerformClick();
            return true;
        }
    }

    /// <summary>
    /// The program's own folders (KELITE_HOME) for the applications, which take the program's container and the core's
    /// settings from them: made once a test run under the temporary folder, with the core's settings file naming a
    /// database there (prepared as /Update does) and the reporting service's stand-in, started on a free port.
    /// </summary>
    public static class ProgramHome
    {
        /// <summary>
        /// The service, and everything Start prepares, is made once per process, on first use.
        /// </summary>
        private static readonly Lazy<ReportingServer.ReportingServer> service = new Lazy<ReportingServer.ReportingServer>(Start);

        /// <summary>
        /// A unique folder under the temporary folder, fixed for the life of the process.
        /// </summary>
        public static string Root { get; } = Path.Combine(Path.GetTempPath(), "kelite-apps-" + Guid.NewGuid().ToString("N"));
        public static ReportingServer.ReportingServer Service => service.Value;

        /// <summary>
        /// ToString is called only to force the lazy value, which runs Start the first time.
        /// </summary>
        public static void Ensure() => service.Value.ToString();

        private static ReportingServer.ReportingServer Start()
        {
            // The service starts with no accounts; the tests add accounts to this JObject later.
            var server = new ReportingServer.ReportingServer(new JObject {["accounts"] = new JArray(), ["minimalVersion"] = "0.0.0.0", ["opportunities"] = new JObject()}, 0);
            Directory.CreateDirectory(Path.Combine(Root, "Config"));
            Directory.CreateDirectory(Path.Combine(Root, "Data"));
            // The settings file names a database in Data and points both service URLs at the
            // service's root, with no proxy.
            File.WriteAllText(Path.Combine(Root, "Config", "KELiteCore.settings.xml"),
                              $@"<?xml version=""1.0"" encoding=""utf-8""?>
<KELiteCoreSettings>
  <MsSqlDbSetting><ServerType>MsSqlce</ServerType><DataSource>{Path.Combine(Root, "Data", "KELite.sdf")}</DataSource></MsSqlDbSetting>
  <Services><ReportingUrl>{server.Root}</ReportingUrl><KELiteApiUrl>{server.Root}</KELiteApiUrl></Services>
  <Proxy><Mode>NoProxy</Mode></Proxy>
</KELiteCoreSettings>");
            // Set before the database is prepared, so the program finds its folder through
            // KELITE_HOME.
            Environment.SetEnvironmentVariable("KELITE_HOME", Root);
            // Prepares the database named in the settings file.
            UpdatesRunner.Run(null, true, null);
            // Cleanup waits for process exit because every test in the run shares this folder.
            AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
                {
                    server.Dispose();
                    try
                    {
                        // Only IOException is caught, so a folder still in use is left behind.
                        Directory.Delete(Root, true);
                    }
                    catch (IOException)
                    {
                        // The program's log may still be open.
                    }
                };
            return server;
        }
    }
}
