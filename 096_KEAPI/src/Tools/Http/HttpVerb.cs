/*
 * Exposes a fixed set of HTTP verbs built on System.Net.Http.HttpMethod; Name yields the method
 * token, such as "PATCH", that HttpConnectorBase compares with request methods.
 */
using System.Net.Http;

namespace KE.API.Tools.Http
{
    public sealed class HttpVerb
    {
        private readonly HttpMethod httpMethod;

        private HttpVerb(HttpMethod httpMethod)
        {
            this.httpMethod = httpMethod;
        }

        public static HttpVerb Get = new HttpVerb(HttpMethod.Get);
        public static HttpVerb Post = new HttpVerb(HttpMethod.Post);
        public static HttpVerb Patch = new HttpVerb(new HttpMethod("PATCH"));
        public static HttpVerb Put = new HttpVerb(HttpMethod.Put);

        public string Name 
        {
            get
            {
                return httpMethod.Method;
            }
        }
    }
}
