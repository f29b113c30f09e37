/*
 * Sends a transaction either built from a package for an AUO and docflow id, or given whole.
 */
using KE.API.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternApiService
{
    public interface IExternApiTransactionSender
    {
        ExternTransactionInfo Send(AUO auo, System.Guid dcId, ExternPackage sendPackage);
        ExternTransactionInfo Send(ExternTransaction transaction);
    }
}
