/*
 * Wraps an HTTP response header name as a typed value; one instance is predefined, and ToString
 * returns the raw name.
 */
namespace KE.API.Tools.Http
{
    public sealed class HttpResponseHeader
    {
        private HttpResponseHeader(string name)
        {
            Name = name;
        }
        
        public string Name { get; }

        public static HttpResponseHeader XKonturTraceId = new HttpResponseHeader("X-Kontur-Trace-Id");

        public override string ToString()
        {
            return Name;
        }
    }
}
