/*
 * Printable technological document: adds the report's URI and its binding and sender organization
 * ids.
 */
using System;

using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    public class TechnologicalDocumentInfoDTO : DocumentInfoDTO
    {
        [NotNull]
        public Uri ReportUri { get; set; }

        public Guid ReportBindingOrganizationId { get; set; }
        public Guid ReportSenderOrganizationId { get; set; }
    }
}
