/*
 * Creates a print task from a request and looks tasks up by Guid.
 */
using System;
using KE.API.FSprinterV3.TransportObjects;

namespace KE.API.FSPrinterV3
{
    public interface IFSPrinterClientV3
    {
        PrintTask CreateTask(PrintRequest printRequest);
        PrintTask GetTask(Guid taskId);
    }
}
