/*
 * Factory producing a JSON serializer wrapper for the KE service.
 */
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.KEService
{
    public interface IKEServiceJsonSerializerFactory
    {
        IJsonSerializerWrapper Create();
    }
}
