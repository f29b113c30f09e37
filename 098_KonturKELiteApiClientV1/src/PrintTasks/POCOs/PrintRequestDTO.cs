/*
 * POST body of a print request, wrapping a technological-document description.
 */
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    public class PrintRequestDTO
    {
        [CanBeNull]
        public TechnologicalDocumentInfoDTO TechnologicalDocumentInfo { get; set; }
    }
}
