/*
 * Creates a new account or updates an existing one as a cancellable command, and reports which of
 * the two happened. The command opens a committed session container and asks its account service
 * to do the work. While the service runs, its progress texts are forwarded to the command's own
 * text. Two known account errors are shown to the user in a message box over the owner window, and
 * the command then returns null; any other exception still propagates.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    /// <summary>
    /// Pairs the resulting account with a flag telling whether it was newly created rather than
    /// updated; the service builds it and the command returns it unchanged.
    /// </summary>
    public class AccountCommandResult
    {
        public AccountCommandResult(IAccount account, bool isCreated)
        {
            Account = account;
            IsCreated = isCreated;
        }

        public IAccount Account { get; private set; }
        public bool IsCreated { get; private set; }
    }

    internal class CreateOrUpdateAccountCommand : CommandWithResult<AccountCommandResult>
    {
        /// <summary>
        /// Takes the session container factory from the global container, so it can only be used
        /// once that container is set up.
        /// </summary>
        public CreateOrUpdateAccountCommand([NotNull] IWin32Window owner, [CanBeNull] AccountPresentation accountBefore, [NotNull] CreateOrUpdateAccountParametersFromConfigurator parameters)
            : this(KEContainer.Instance.Get<ISessionContainerFactory>(), owner, accountBefore, parameters)
        {
        }

        /// <summary>
        /// Only parameters is checked for null; owner and accountBefore are stored as given.
        /// </summary>
        public CreateOrUpdateAccountCommand(ISessionContainerFactory sessionContainerFactory,
                                            [NotNull] IWin32Window owner,
                                            [CanBeNull] AccountPresentation accountBefore,
                                            [NotNull] CreateOrUpdateAccountParametersFromConfigurator parameters)
            : base("Добавление нового пользователя")
        {
            this.sessionContainerFactory = sessionContainerFactory;
            this.owner = owner;
            // The command is made on the thread of the owner's window: its messages are shown there.
            uiContext = new SynchronizationContextWrapper();
            this.accountBefore = accountBefore;
            this.parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
        }

        protected override AccountCommandResult ExecuteInternal()
        {
            // Disposing the container ends the session, so the service taken from it is used only
            // inside this block.
            using (var container = sessionContainerFactory.GetSessionCommitedContainer(false))
            {
                ChangeText("Получение информации о пользователе с сервера");
                // With no accountBefore, null is passed and the service creates an account instead
                // of updating one.
                return CreateOrUpdate(container, accountBefore?.Account);
            }
        }

        private AccountCommandResult CreateOrUpdate(ISessionContainer container, IAccount accountToUpdate)
        {
            var service = container.Get<IAccountService>();
            try
            {
                // Subscribing inside try means the finally block always detaches the handler, even
                // when the call throws.
                Subscribe(service);
                return service.CreateOrUpdate(accountToUpdate, parameters.ServerName, parameters.Certificate, parameters.MriCode);
            }
            catch (AllAccountsAlreadyAddedException)
            {
                ProcessException("Все пользователи уже добавлены.");
                return null;
            }
            catch (WrongAccountCertificateException)
            {
                ProcessException("Выбранный сертификат не принадлежит этому пользователю.");
                return null;
            }
            finally
            {
                Unsubscribe(service);
            }
        }

        private void Subscribe(IAccountService service)
        {
            service.Operation += ChangeText;
        }

        private void Unsubscribe(IAccountService service)
        {
            service.Operation -= ChangeText;
        }

        private void ProcessException(string messageBoxText)
        {
            // Reading dialogResult right after Send relies on Send waiting until the box is
            // closed; if the callback never ran, None keeps OnStopping false.
            var dialogResult = DialogResult.None;
            // Shown from the worker on the thread that serves the program's windows, over the owner (a window of
            // the worker's thread is never drawn under Mono, and its dialog leaves the owner disabled).
            uiContext.Send(() => dialogResult = MessageBox.Show(owner, messageBoxText, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand));
            // OnStopping is true only when the box returned OK.
            OnStopping = (dialogResult == DialogResult.OK);
        }

        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IWin32Window owner;
        /// <summary>
        /// Captured in the constructor, so it belongs to the thread that created the command.
        /// </summary>
        private readonly ISynchronizationContext uiContext;
        private readonly AccountPresentation accountBefore;
        private readonly CreateOrUpdateAccountParametersFromConfigurator parameters;
    }
}
