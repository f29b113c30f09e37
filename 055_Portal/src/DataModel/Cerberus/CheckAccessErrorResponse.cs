/*
 * Extends ErrorResponse with one extra string, ErrorFixUrl, for access-check errors.
 */
using Portal.Common;

namespace Portal.DataModel.Cerberus
{
    public class CheckAccessErrorResponse : ErrorResponse
    {
        public string ErrorFixUrl { get; set; }
    }
}
