/*
 * Shape of an error body: code, message, exception text and extra named string properties.
 */
using System.Collections.Generic;

namespace KE.API.FSprinterV3.TransportObjects
{
    public class FSprinterHttpErrorResponse
    {
        public string ErrorCode { get; set; }

        public string Message { get; set; }

        public string Exception { get; set; }

        public Dictionary<string, string> Properties { get; set; }
    }
}
