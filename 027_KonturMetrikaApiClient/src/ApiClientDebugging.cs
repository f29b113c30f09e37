/*
 * Writes a request body to the debug log with its payload type and content type. The body is cut
 * to its first 1024 bytes and decoded as UTF-8. If the body can't be read, that failure is logged
 * at debug level and the dump is skipped, so sending goes on.
 */
using System;
using System.Text;
using Vostok.Clusterclient.Core.Model;
using Vostok.Logging.Abstractions;

namespace Kontur.Metrika.ApiClient
{
    internal class ApiClientDebugging
    {
        private const int MaxContentDumpSize = 1024;

        public ApiClientDebugging(ILog log)
        {
            this.log = log;
        }

        public void DumpSerializedContent(Type dto, string contentType, Content body)
        {
            var contentString = GetContentString(body);
            if (contentString == null)
                return;
            var sb = new StringBuilder();
            sb.AppendLine($"Request content for dto of type {dto} and content-type {contentType}");
            sb.AppendLine(contentString);
            log.Debug(sb.ToString());
        }

        private string GetContentString(Content body)
        {
            try
            {
                // A 5000-byte body yields only its first 1024 bytes, while a shorter body is taken
                // whole.
                var length = Math.Min(body.Length, MaxContentDumpSize);
                return Encoding.GetString(body.Buffer, body.Offset, length);
            }
            catch (Exception e)
            {
                log.Debug("Can't dump serialized content", e);
                return null;
            }
        }

        private readonly ILog log;
        private static readonly Encoding Encoding = Encoding.UTF8;
    }
}
