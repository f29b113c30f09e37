/*
 * Maps only a 200 response with a body to a successful string result that holds the content's
 * default string form.
 */
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Enigma.Client
{
    
    public class RawContentResponseMapper : IResponseMapper<OperationResult<string>>
    {
        public static readonly RawContentResponseMapper Instance = new RawContentResponseMapper();

        public bool CanMap(Response response)
        {
            // Other successful codes such as 204, and a 200 without a body, are not accepted here.
            return response.Code == ResponseCode.Ok && response.HasContent;
        }

        public OperationResult<string> Map(Response response)
        {
            return OperationResult<string>.CreateSuccessful((int) response.Code,
                response.Content.ToString());
        }
    }
}
