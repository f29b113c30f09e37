/*
 * Creates the add-documents form for a list of commands. It also receives every account, the
 * exception handler selector, the name of the invoking interface tab and a batch id.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public interface IAddDocumentForm2Factory
    {
        [NotNull]
        AddDocumentsForm2 Create([NotNull] List<IAddDCCommand> commands,
                                 [NotNull] IAccount[] allAccounts,
                                 [NotNull] IAddDocumentExceptionHandlerSelector addDocumentExceptionHandlerSelector,
                                 [NotNull] string invocationInterfaceTab,
                                 Guid batchId);
    }
}
