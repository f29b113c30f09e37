/*
 * Factory producing a JSON serializer wrapper for the printer client.
 */
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.FSPrinterV3
{
    public interface IFSPrinterJsonSerializerFactory
    {
        IJsonSerializerWrapper Create();
    }
}
