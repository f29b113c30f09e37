/*
 * MIME type strings for request headers; RequestBuilder.SetBody falls back to OctetStream for byte
 * bodies and to PlainText for string bodies.
 */
namespace Portal.ClientEx.Common.ClusterClient
{
    internal static class ContentTypeNames
    {
        public static string OctetStream = "application/octet-stream";
        public static string PlainText = "text/plain";
        public static string Xml = "text/xml";
        public static string ApplicationXml = "application/xml";
        public static string Html = "text/html";
        public static string Json = "application/json";
        public static string Csv = "text/csv";
        public static string Pdf = "application/pdf";
        public static string Zip = "application/zip";
        public static string Gzip = "application/gzip";
    }
}
