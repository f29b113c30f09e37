/*
 * Creates a JSON wrapper that writes camelCase names, omits nulls and adds no indentation; TaskId
 * becomes taskId and a null Options is left out. Each call returns a new wrapper.
 */
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.FSPrinterV3
{
    public class FSPrinterJsonSerializerFactory : IFSPrinterJsonSerializerFactory
    {
        public IJsonSerializerWrapper Create()
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                Formatting = Newtonsoft.Json.Formatting.None
            };
            return new JsonSerializerWrapper(settings);
        }
    }
}
