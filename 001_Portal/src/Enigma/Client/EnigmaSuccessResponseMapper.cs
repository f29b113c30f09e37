/*
 * Maps a successful response to OperationResult<T> by deserializing JSON from the response stream
 * rather than from buffered content.
 */
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Enigma.Client
{
    internal class EnigmaSuccessResponseMapper<T> : IResponseMapper<OperationResult<T>>
    {
        public static readonly EnigmaSuccessResponseMapper<T> Instance = new EnigmaSuccessResponseMapper<T>();
        
        public bool CanMap(Response response)
        {
            return response.Code.IsSuccessful();
        }

        public OperationResult<T> Map(Response response)
        {
            // The status code is kept as its number alongside the deserialized value.
            return OperationResult<T>.CreateSuccessful((int) response.Code,
                JsonSerializer.Instance.Deserialize<T>(response.Stream));
        }
    }
}
