/*
 * Creates letter document circulations, either as new letters or as replies to the single selected
 * letter. Add decodes the first given file as code page 1251 text, passes it through
 * TextNormalizer.DeNormalizeLineEndings and uses it as the body of a new letter. AddLetterDC
 * checks the accounts, asks about retroconversion when replying, and builds a
 * CreateLetterController. CreateLetter then shows the create dialog in a loop: after an
 * organization edit it shows the dialog again, and on OK it creates the letter, selects it and may
 * send it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Letter;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.Letters;
using TelnoVik.LIT.ReportsSender.Tools;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class AddLetterDCHelper : AddDCsHelper
    {
        private readonly DCListDataProvider dataProvider;
        private readonly IConfiguratorRunner configuratorRunner;
        private readonly IRecipientFinder recipientFinder;
        private readonly ILetterContactUtility letterContactUtility;
        private readonly IAddressBookControllerFactory addressBookControllerFactory;
        /// <summary>
        /// Shown when replying to a letter whose document is flagged for retroconversion;
        /// AddLetterDC turns its Yes, No and Cancel answers into a reply mode or an abort.
        /// </summary>
        private const string retroconversionMessage = "Письмо, на которое Вы отвечаете, содержит сведения для проведения ретроконверсии.\r\n\r\nЕсли сведения верны, нажмите «Да».\r\nЕсли сведения содержат неточности, нажмите «Нет» и укажите ошибки.\r\nЕсли ответ отправлять не нужно, нажмите «Отмена».";

        public AddLetterDCHelper(Form mainForm, ReportSenderCore reportSenderCore,
            LeftPanelPagesSwitcher leftPanelPagesSwitcher,
            DCListDataProvider dataProvider, IConfiguratorRunner configuratorRunner,
            [NotNull] IRecipientFinder recipientFinder, [NotNull] ILetterContactUtility letterContactUtility,
            [NotNull] IAddressBookControllerFactory addressBookControllerFactory)
            : base(mainForm, reportSenderCore, leftPanelPagesSwitcher)
        {
            this.dataProvider = dataProvider;
            this.configuratorRunner = configuratorRunner;
            this.recipientFinder = recipientFinder;
            this.letterContactUtility = letterContactUtility;
            this.addressBookControllerFactory = addressBookControllerFactory;
        }

        /// <summary>
        /// Only files[0] is read, so any further paths are ignored, and an empty array returns
        /// before any dialog opens. The content always starts a new letter, never a reply, and
        /// dontSelectAfterAdding has no effect here.
        /// </summary>
        public override void Add(string[] files, bool dontSelectAfterAdding = false)
        {
            if (files.Length < 1) return;
            var cirFile = new File(files[0]);
            var initialContent = cirFile.Content.DecodeString(System.Text.Encoding.GetEncoding(1251));
            initialContent = TextNormalizer.DeNormalizeLineEndings(initialContent);
            AddLetterDC(false, initialContent);
        }

        /// <summary>
        /// Entry point that starts with empty content; reply only matters when exactly one
        /// descriptor is selected.
        /// </summary>
        public void AddLetterDC(bool reply)
        {
            AddLetterDC(reply, string.Empty);
        }

        private void AddLetterDC(bool reply, string initialContent)
        {
            // Active accounts are fetched once here and passed on to CreateLetter, which builds
            // the sender organization list from them.
            var activeAccounts = ReportSenderCore.GetActiveAccounts();
            var accountsProblemsChecker = new AccountsProblemsChecker(ReportSenderCore.GetAllAccounts(), activeAccounts, MainForm, configuratorRunner);
            // A true result means a warning was shown, and letter creation is abandoned.
            if(accountsProblemsChecker.ShowWarningIfNeeded("Создание письма", "отправлять письма")) return;

            ILetterDCBase dc = null;
            var replyMode = ReplyMode.Standart;
            // If reply is false or the selection is not a single item, dc stays null and the mode
            // stays Standart, so the controller creates a fresh letter.
            if(reply && dataProvider.IsSelectedOne())
            {
                // The descriptor is cast directly to ILetterDCViewDescriptor, so the current list
                // is expected to hold letters.
                var descriptor = (ILetterDCViewDescriptor)dataProvider.GetDCDescriptors()[0];
                dc = (ILetterDCBase)ReportSenderCore.GetDC(descriptor);
                if(dc.CanReply && dc.LetterDocument.IsRetroconversion)
                {
                    var dr = MessageBox.Show(retroconversionMessage, "Создание ответа на письмо", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if(dr == DialogResult.Cancel) return;
                    // Yes gives Retroconversion and No gives RetroconversionEmpty; Cancel has
                    // already returned, before any dialog opened.
                    replyMode = dr == DialogResult.Yes ? ReplyMode.Retroconversion : ReplyMode.RetroconversionEmpty;
                }
            }
            var createController = new CreateLetterController(recipientFinder, letterContactUtility, addressBookControllerFactory, dc, replyMode);
            CreateLetter(createController, activeAccounts, initialContent);
        }

        /// <summary>
        /// organization carries the sender chosen before a Retry, so the next dialog preselects it.
        /// It is null on the first pass.
        /// </summary>
        private void CreateLetter(CreateLetterController createController, IAccount[] activeAccounts, string initialContent)
        {
            IOrganization organization = null;
            DialogResult dialogResult;
            do
            {
                // A new dialog and a new organization list are built on every pass, after any
                // organization edit made in the previous pass.
                using(var createLetterDialog = createController.Create(GetOrganizations(activeAccounts)))
                {
                    createLetterDialog.SelectFromOrganization(organization);
                    createLetterDialog.Content = initialContent;
                    dialogResult = createLetterDialog.ShowDialog(MainForm);
                    // Retry means the user asked to edit the sender organization: it opens in the
                    // configurator, and the loop then shows a fresh dialog.
                    if(dialogResult == DialogResult.Retry)
                    {
                        organization = createLetterDialog.From;
                        var organizationInit = new OrganizationPresentationFactory().Create(organization);
                        configuratorRunner.EditOrganization(organizationInit);
                        continue;
                    }
                    // Any result other than OK or Retry creates nothing; continue jumps to the
                    // loop condition, which is false, so the loop ends.
                    if(dialogResult != DialogResult.OK) continue;
                    using(new WaitCursor())
                    {
                        // The letter is created and selected in the TaxcomLetter list before
                        // sending, so it stays listed when ShouldBeSent is false.
                        var dc = ReportSenderCore.CreateLetterDC(createController.GetLetterData(createLetterDialog));
                        LeftPanelPagesSwitcher.SelectActiveDCs(DCType.TaxcomLetter, new DC[] {dc});
                        if(createLetterDialog.ShouldBeSent) ReportSenderCore.Send(DCType.TaxcomLetter, new[] {dc}, false, false);
                    }
                }
            } while (dialogResult == DialogResult.Retry);
        }

        /// <summary>
        /// Joins the FNS organizations of every account in account order; an organization appearing
        /// under two accounts appears twice.
        /// </summary>
        private List<IOrganization> GetOrganizations([NotNull] IEnumerable<IAccount> accounts)
        {
            var organizations = new List<IOrganization>();
            foreach(var account in accounts) organizations.AddRange(account.FnsOrganizations.GetAll());
            return organizations;
        }
    }
}
