/*
 * Transaction operations shared by the report and Ion services. A transaction can be read either
 * by AUO, docflow id and transaction id, or by following a Link. It can be sent to a docflow
 * either as a ready ExternTransaction or built from an ExternPackage.
 */
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;

namespace KE.API.ExternApiService
{
    public interface IExternApiDocflowService
    {
        ExternTransaction GetDocflowTransaction(AUO auo, System.Guid dcId, System.Guid transactionId);

        ExternTransaction GetDocflowTransaction(Link transactionLink);

        ExternTransactionInfo SendTransaction(AUO auo,
                                              System.Guid dcId,
                                              ExternTransaction transaction);

        ExternTransactionInfo SendTransaction(AUO auo,
                                              System.Guid dcId,
                                              TransportObjects.TransportPackage.ExternPackage sendPackage);

    }
}
