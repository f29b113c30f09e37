// TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping: adding a document of a kind "safely": whatever its creation
// throws reaches the adding window as an error or a warning it can show.
using System;
using log4net;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;

namespace TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping
{
    public interface IAddFnsReportDCWrapper
    {
        /// <summary>Creates the tax report; additionalMessage is added to the advice when no account or organization fits it.</summary>
        void CreateSafely(Action create, string additionalMessage);
    }

    public interface IAddPfrReportDCWrapper
    {
        void CreateSafely(Action create);
    }

    public interface IAddFns534SubmissionDCWrapper
    {
        void CreateSafely(Action create);
    }

    /// <summary>
    /// Runs the creation of a document: an error or a warning of adding passes as it is; a failure to choose the
    /// account or the organization becomes an error with its short message and advice; any other failure becomes an
    /// error with the kind's message and the failure's own text as the advice.
    /// </summary>
    public abstract class AddDCWrapper
    {
        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly string failureMessage;

        protected AddDCWrapper(string failureMessage)
        {
            this.failureMessage = failureMessage ?? throw new ArgumentNullException(nameof(failureMessage));
        }

        protected void Run(Action create, string additionalMessage = null)
        {
            if (create == null) throw new ArgumentNullException(nameof(create));
            try
            {
                create();
            }
            catch (AddDocumentException)
            {
                throw;
            }
            catch (AccountSelectionException exception)
            {
                log.Warn("Не выбран пользователь или организация документа", exception);
                throw new AddDocumentErrorException(exception.ShortMessage, Join(exception.Comment, additionalMessage), exception);
            }
            catch (Exception exception) when (!(exception is OutOfMemoryException))
            {
                log.Error(failureMessage, exception);
                throw new AddDocumentErrorException(failureMessage, exception.Message, exception);
            }
        }

        private static string Join(string comment, string additionalMessage) =>
            string.IsNullOrEmpty(additionalMessage) ? comment : string.IsNullOrEmpty(comment) ? additionalMessage : comment + " " + additionalMessage;
    }

    public class AddFnsReportDCWrapper : AddDCWrapper, IAddFnsReportDCWrapper
    {
        public AddFnsReportDCWrapper() : base("Не удалось добавить отчет в ФНС.")
        {
        }

        public void CreateSafely(Action create, string additionalMessage) => Run(create, additionalMessage);
    }

    public class AddPfrReportDCWrapper : AddDCWrapper, IAddPfrReportDCWrapper
    {
        public AddPfrReportDCWrapper() : base("Не удалось добавить отчет в ПФР.")
        {
        }

        public void CreateSafely(Action create) => Run(create);
    }

    public class AddFns534SubmissionDCWrapper : AddDCWrapper, IAddFns534SubmissionDCWrapper
    {
        public AddFns534SubmissionDCWrapper() : base("Не удалось добавить представление документов в ФНС.")
        {
        }

        public void CreateSafely(Action create) => Run(create);
    }
}
