/*
 * A docflow of a given type that resolves a Link for a transaction type string and names its date
 * confirmation transaction and document type.
 */
using KE.API.Tools.Http.Xml;

namespace KE.API.TransportObjects.Docflows
{
    public interface IExternDocflow
    {
        ExternDocFlowEnum Type { get; set; }
        Link GetTransationLink(string transactionType);

        string DateConfirmationTransactionName { get; }

        string DateConfirmationDocumentType { get; }
    }
}
