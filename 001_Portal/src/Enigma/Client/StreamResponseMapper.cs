/*
 * Maps any successful response to a result that wraps the response stream itself, leaving the
 * caller to read the body.
 */
using System.IO;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Enigma.Client
{
    internal class StreamResponseMapper : IResponseMapper<OperationResult<Stream>>
    {
        public static readonly StreamResponseMapper Instance = new StreamResponseMapper();
        
        public bool CanMap(Response response)
        {
            return response.Code.IsSuccessful();
        }

        public OperationResult<Stream> Map(Response response)
        {
            // Nothing is read or deserialized here; the stream is handed on as it is.
            return OperationResult<Stream>.CreateSuccessful((int) response.Code, response.Stream);
        }
    }
}
