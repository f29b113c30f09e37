// TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor: a report handed to the KELite web editor (the "kelite-webeditor"
// external service the KELite API names): its first document is sent there as the account, the editor gives the page
// it is edited on; the tasks kept say which docflow each edited document belongs to.
using System;
using System.IO;
using System.Linq;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.V1.ExternalServices;
using TelnoVik.LIT.KELite.Core.Authentication;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.Manager.Common;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.Commands;

namespace TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor
{
    public interface IKELiteWebEditingPossibilityDetector
    {
        /// <summary>Whether the docflow's report can be edited in the web editor: a tax or statistics report not sent yet.</summary>
        bool CanEdit(IDC dc);
    }

    public class KELiteWebEditingPossibilityDetector : IKELiteWebEditingPossibilityDetector
    {
        public bool CanEdit(IDC dc) =>
            dc != null && (dc.DCType == DCType.Fns || dc.DCType == DCType.Stat) && dc.SendTime == null && dc.Account != null &&
            dc.GetDocuments().Any(document => document.IsInitial && document.HasContent());
    }

    /// <summary>The document as the editor keeps it: its id there and the page it is edited on.</summary>
    public class DocumentInEditor
    {
        public Guid Id { get; set; }
        public Uri EditorUri { get; set; }
    }

    public class KELiteWebEditorExportCommandResult
    {
        public KELiteWebEditorExportCommandResult(DocumentInEditor documentInEditor, string errorMessage)
        {
            DocumentInEditor = documentInEditor;
            ErrorMessage = errorMessage;
        }

        /// <summary>None when the editor did not take the document.</summary>
        public DocumentInEditor DocumentInEditor { get; }
        public string ErrorMessage { get; }
    }

    public interface IKELiteWebEditorService
    {
        KELiteWebEditorExportCommandResult Export(IDC dc);
    }

    public class KELiteWebEditorService : IKELiteWebEditorService
    {
        private readonly IKELiteApiClientFactory clientFactory;
        private readonly IAuthenticatorFactory authenticatorFactory;
        private readonly IKELiteCoreSettingsProvider settingsProvider;

        public KELiteWebEditorService(IKELiteApiClientFactory clientFactory, IAuthenticatorFactory authenticatorFactory, IKELiteCoreSettingsProvider settingsProvider)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.authenticatorFactory = authenticatorFactory ?? throw new ArgumentNullException(nameof(authenticatorFactory));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        /// <summary>An answer of the editor that refuses the document is the result's error; a failure to reach it throws.</summary>
        public KELiteWebEditorExportCommandResult Export(IDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            var account = dc.Account ?? throw new InvalidOperationException("Документооборот не привязан к учетной записи");
            var report = dc.GetDocuments().FirstOrDefault(document => document.IsInitial && document.HasContent());
            if (report == null)
                return new KELiteWebEditorExportCommandResult(null, "В документообороте нет отчёта для редактирования");
            var editor = clientFactory.CreateFor(account).V1.ExternalServicesClient.GetUriFor(ExternalServiceName.KELiteWebEditor);
            var headers = authenticatorFactory.CreateFor(account.ServerName, account.Certificate).Authenticate(false).ToDictionary(header => header.Name, header => header.Value);
            var request = new EditedDocument
                {
                    AccountKey = account.GetAccountKey().ToString(), OrganizationId = dc.Organization?.OrganizationId ?? Guid.Empty, DCId = dc.Id,
                    FileName = report.FileName, Content = report.GetContent()
                };
            try
            {
                var inEditor = new ApiClientProxy(headers, settingsProvider.Settings.Advanced.Timeout)
                    .Post<EditedDocument, DocumentInEditor>(new Uri(editor.ToString().TrimEnd('/') + "/documents"), request);
                return new KELiteWebEditorExportCommandResult(inEditor, null);
            }
            catch (KELiteApiException exception) when ((int)exception.StatusCode >= 400 && (int)exception.StatusCode < 500)
            {
                return new KELiteWebEditorExportCommandResult(null, exception.Content);
            }
        }

        private class EditedDocument
        {
            public string AccountKey { get; set; }
            public Guid OrganizationId { get; set; }
            public Guid DCId { get; set; }
            public string FileName { get; set; }
            public byte[] Content { get; set; }
        }
    }

    public class KELiteWebEditorExportCommand : CommandWithResult<KELiteWebEditorExportCommandResult>
    {
        private readonly IKELiteWebEditorService keLiteWebEditorService;
        private readonly IDC dc;

        public KELiteWebEditorExportCommand(IKELiteWebEditorService keLiteWebEditorService, IDC dc)
            : base("Передача отчёта в редактор")
        {
            this.keLiteWebEditorService = keLiteWebEditorService ?? throw new ArgumentNullException(nameof(keLiteWebEditorService));
            this.dc = dc ?? throw new ArgumentNullException(nameof(dc));
        }

        protected override KELiteWebEditorExportCommandResult ExecuteInternal() => keLiteWebEditorService.Export(dc);
    }

    public interface IKELiteWebEditorTaskManager
    {
        void SaveOrUpdate(KELiteWebEditorTask task);

        /// <summary>The tasks of the docflow, the latest first.</summary>
        KELiteWebEditorTask[] GetTasks(Guid dcId);
    }

    /// <summary>Works in the session of the session container it is taken from.</summary>
    public class KELiteWebEditorTaskManager : IKELiteWebEditorTaskManager
    {
        private readonly INHibernateService nhibernateService;

        public KELiteWebEditorTaskManager(INHibernateService nhibernateService)
        {
            this.nhibernateService = nhibernateService ?? throw new ArgumentNullException(nameof(nhibernateService));
        }

        public void SaveOrUpdate(KELiteWebEditorTask task) => nhibernateService.SaveOrUpdate(task ?? throw new ArgumentNullException(nameof(task)));

        public KELiteWebEditorTask[] GetTasks(Guid dcId) =>
            nhibernateService.GetAll<KELiteWebEditorTask>().Where(task => task.DCId == dcId).OrderByDescending(task => task.CreateTime).ToArray();
    }

    /// <summary>The folders the documents handed to the editor are written to, under the user's temporary folder.</summary>
    public class KELiteTemporaryDirectoryFactory
    {
        private static string Root => Path.Combine(Path.GetTempPath(), "KELite");

        public DirectoryInfo Create() => Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString("N")));

        /// <summary>Deletes the folders; one still in use stays for the next time.</summary>
        public void Cleanup()
        {
            if (!Directory.Exists(Root))
                return;
            foreach (var directory in Directory.GetDirectories(Root))
            {
                try
                {
                    Directory.Delete(directory, true);
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
