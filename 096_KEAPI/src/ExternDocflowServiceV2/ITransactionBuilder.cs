/*
 * Builds a V2 Transaction from a package, using a caller-chosen id, an AUO, a docflow id and a
 * type string.
 */
using System;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public interface ITransactionBuilder
    {
        Transaction CreateTransaction(Guid id, AUO auo, Guid dcId, string type, ExternPackage package);
    }
}
