/*
 * Saves an FNS warrant file into the local warrant store of the organization that the file names.
 * ExecuteInternal reads the file, parses it as an FNS document, takes the taxpayer's INN/KPP and
 * selects a matching account and organization inside a committed session container. It then drops
 * any stored warrant for that organization before it saves the new one. Execute turns each
 * account-selection failure into an AddDocumentErrorException that carries a user-facing title and
 * an instruction. No document circulation is produced, so DC and DCTypeToAdd are null.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System;
    using System.IO;

    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;
    using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
    using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
    using TelnoVik.LIT.KELite.Core.Data.Subjects;
    using TelnoVik.LIT.KELite.Core.Docflows.Adding;
    using TelnoVik.LIT.KELite.Core.Service.Container;
    using TelnoVik.LIT.KELite.Core.Service.Manager;
    using TelnoVik.LIT.KELite.Core.Settings;
    using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
    using TelnoVik.LIT.KELite.Tools;
    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.KELite.Tools.EnumDescription;
    using TelnoVik.LIT.KELite.Tools.Formats;
    using TelnoVik.LIT.KELite.Tools.Formats.Data;
    using TelnoVik.LIT.KELite.Tools.Warrant;
    using TelnoVik.LIT.ReportsSender.AddReports.Tools;

    using core = TelnoVik.LIT.Core;
    using fns = TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Fns;

    internal class AddFnsWarrantCommand : Command, IAddDCCommand
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IWarrantDBCacheItemFactory warrantDBCacheItemFactory;
        private readonly WarrantType warrantType;
        private readonly IKELiteDocumentsCreator keLiteDocumentsCreator;
        private readonly IAddedFilesRemover addedFilesRemover;

        /// <summary>
        /// The command title is only the file name. FormNames falls back to the fixed warrant label
        /// when formName is blank, so it always holds exactly one entry.
        /// </summary>
        public AddFnsWarrantCommand(
            [NotNull] ISessionContainerFactory sessionContainerFactory, 
            [NotNull] IWarrantDBCacheItemFactory warrantDBCacheItemFactory, 
            [NotNull] string formName, 
            [NotNull] string filename, 
            WarrantType warrantType, 
            [NotNull] IKELiteDocumentsCreator keLiteDocumentsCreator, 
            PossibleDCType possibleDCType, 
            [NotNull] IAddedFilesRemover addedFilesRemover)
                : base(Path.GetFileName(filename))
        {
            const string CommonWarrantName = "Доверенность";
            this.FormNames = !string.IsNullOrWhiteSpace(formName) ? new[] { formName } : new[] { CommonWarrantName };
            this.FileNames = new[] { filename };
            this.PossibleDCType = possibleDCType;
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException("sessionContainerFactory");
            this.warrantDBCacheItemFactory = warrantDBCacheItemFactory ?? throw new ArgumentNullException("warrantDBCacheItemFactory");
            this.warrantType = warrantType;
            this.keLiteDocumentsCreator = keLiteDocumentsCreator ?? throw new ArgumentNullException("keLiteDocumentsCreator");
            this.addedFilesRemover = addedFilesRemover ?? throw new ArgumentNullException("addedFilesRemover");
        }

        /// <summary>
        /// The catch clauses run in order from most specific to least specific, and catch
        /// (Exception) must stay last or it would hide the others. An AddDocumentErrorException
        /// raised inside ExecuteInternal is also caught by that last clause, and it is wrapped
        /// again with the warrant type's description.
        /// </summary>
        public override void Execute()
        {
            try
            {
                this.ExecuteInternal();
            }
            catch (NoAccountsException e)
            {
                throw new AddDocumentErrorException("Нет пользователя.", "Зайдите в меню \"Настройки/Пользователи и организации\" и добавьте пользователя. После этого вы сможете добавить доверенность.", e);
            }
            catch (AmbiguousOrganizationSelectionException e)
            {
                throw new AddDocumentErrorException(
                    "Не удалось выбрать организацию.",
                    "У пользователя \"" + e.AccountDescription + "\" в списке организаций на обслуживании есть несколько организаций с ИНН " + e.CriterionDescription.GetSearchConditionDescription() + ". Обратитесь в техподдержку с подробным описанием ошибки.",
                    e);
            }
            catch (AmbiguousAccountSelectionException e)
            {
                throw new AddDocumentErrorException(
                    "Не удалось выбрать пользователя.", 
                    "Организация с " +
                    e.CriterionDescription.GetSearchConditionDescription() + 
                    " находится в списке организаций на обслуживании у нескольких включенных пользователей. " +
                    "Зайдите в меню \"Настройки/Пользователи и организации\" и оставьте включенным только того пользователя, на которого выдана эта доверенность.",
                    e);
            }
            catch (NoSuitableAccountException e)
            {
                // A disabled account gets its own instruction to enable it. Every other
                // NoSuitableAccountException is reported as an organization missing from the
                // service list.
                if (e.AccountIsDisabled)
                {
                    throw new AddDocumentErrorException(
                        "Пользователь найден, но отключен", 
                        string.Format("Зайдите в меню \"Настройки/Пользователи и организации\" и включите пользователя \"{0}\". После этого вы сможете добавить доверенность.", e.Account.Title),
                        e);
                }

                throw GetMissingOrganizationException(e);
            }
            catch (NoSuitableOrganizationException e)
            {
                throw GetMissingOrganizationException(e);
            }
            catch (OrgWithPersonSignCertificateWarrantSavingException e)
            {
                // The instruction names the organization by its short INN/KPP string.
                throw new AddDocumentErrorException(e.Message, string.Format(@"Измените сертификат для подписи у организации '{0}' или заполните электронную доверенность в Контур.Экстерне.", e.Organization.GetInnKpp().ToShortString()), e);
            }
            catch (Exception e)
            {
                throw new AddDocumentErrorException(warrantType.GetEnumDescription() + " не может быть добавлено", e);
            }
        }

        public string[] FormNames { get; }

        public string[] FileNames { get; }

        public IDC DC => null;

        /// <summary>
        /// This value is null until ExecuteInternal succeeds, because only that method assigns it.
        /// </summary>
        public string SuccessResultMessage { get; private set; }

        public string ErrorResultMessage => "Не добавлена.";

        public int FilesCount => this.FileNames.Length;

        public DCType? DCTypeToAdd => null;

        public PossibleDCType PossibleDCType { get; }

        /// <summary>
        /// The parameter accepts both NoSuitableAccountException and
        /// NoSuitableOrganizationException. The message is built from the selection criterion,
        /// which is the INN/KPP that the search used.
        /// </summary>
        private static AddDocumentErrorException GetMissingOrganizationException(AccountSelectionException e)
        {
            return new AddDocumentErrorException(
                "Организации нет в Контур-Экстерн Лайт.",
                "Добавьте организацию" +
                " с " + e.CriterionDescription.GetSearchConditionDescription() +
                " в список организаций на обслуживании. После этого вы сможете добавить доверенность.",
                e);
        }

        private void ExecuteInternal()
        {
            // The whole file content is read once and used twice: for parsing and as the warrant
            // payload that gets cached.
            var file = new core.File(this.FileNames[0]).Content;
            var document = this.keLiteDocumentsCreator.GetKELiteFnsDocument(file, new KELiteInputProperties());
            // Account selection is driven only by the taxpayer INN/KPP found in the document, not
            // by any user choice.
            var innKpp = new InnKpp(document.TaxPayer.Inn, document.TaxPayer.Kpp);
            using (var container = this.sessionContainerFactory.GetSessionCommitedContainer(false))
            {
                var req = new fns.FnsAccountSelectorParams(innKpp);
                // GetSuitableAccount throws the selection exceptions that Execute translates. When
                // no single account and organization match, nothing is removed or saved.
                var accountAndOrg = new fns.FnsAccountSelector(container.Get<IAccountManager>(), null).GetSuitableAccount(req);
                var warrantManager = container.Get<IWarrantManager>();
                var organization = accountAndOrg.Organization;
                // Removing before saving keeps one stored warrant per organization, so a newly
                // added file replaces the earlier one.
                warrantManager.RemoveIfExists(organization);
                warrantManager.SaveWarrantInfoLocal(this.warrantDBCacheItemFactory.Create(organization, true, file));
                this.SuccessResultMessage = "Добавлена для организации " + organization.Title;
            }

            // This runs after the container is disposed, and only when nothing above threw, so a
            // failed addition leaves the file in place.
            this.addedFilesRemover.Remove(this.FileNames);
        }
    }
}
