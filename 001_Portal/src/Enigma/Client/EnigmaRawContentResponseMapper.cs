/*
 * Maps any response that has a body into a string result. A 200 body is decoded with the charset
 * from Content-Type, a 500 body becomes a service error message, and every other code becomes an
 * error.
 */
using System.Collections.Generic;
using System.Net.Mime;
using System.Text;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Enigma.Client
{
    internal class EnigmaRawContentResponseMapper : IResponseMapper<OperationResult<string>>
    {
        public static readonly EnigmaRawContentResponseMapper Instance = new EnigmaRawContentResponseMapper();

        public bool CanMap(Response response)
        {
            // Accepts error codes too, as long as there is content, so this mapper decides the
            // outcome for them instead of a handler's fallback.
            return response.HasContent;
        }

        public OperationResult<string> Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.Ok:
                    var encoding = GetEncoding(response);
                    return OperationResult<string>.CreateSuccessful((int) response.Code,
                        response.Content.ToString(encoding));
                case ResponseCode.InternalServerError:
                    // This branch uses the content's default ToString, not the charset from
                    // Content-Type.
                    return OperationResult<string>.CreateServiceError((int) response.Code, ErrorStatus.InternalServerError, new List<string> { response.Content.ToString() });
            }

            // For example, a 404 with a body is reported as IncorrectArguments with code 404.
            return OperationResult<string>.CreateError(OperationStatus.IncorrectArguments, (int) response.Code);
        }

        private Encoding GetEncoding(Response response)
        {
            if (response.HasHeaders && !string.IsNullOrEmpty(response.Headers["Content-Type"]))
            {
                var contentType = new ContentType(response.Headers["Content-Type"]);

                if (!string.IsNullOrEmpty(contentType.CharSet))
                    return Encoding.GetEncoding(contentType.CharSet);
            }

            return Encoding.UTF8;
        }
    }
}
