/*
 * Maps a successful response to OperationResult<T> by deserializing the JSON body into T.
 */
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    internal class SuccessfulResponseMapper<T> : IResponseMapper<OperationResult<T>>
    {
        public static readonly SuccessfulResponseMapper<T> Instance = new SuccessfulResponseMapper<T>();

        public bool CanMap(Response response)
        {
            return response.Code.IsSuccessful();
        }

        public OperationResult<T> Map(Response response)
        {
            // Reads the body from the buffered Content, wrapped in a memory stream for the
            // serializer.
            return OperationResult<T>.CreateSuccessful((int) response.Code,
                JsonSerializer.Instance.Deserialize<T>(response.Content.ToMemoryStream()));
        }
    }
}
