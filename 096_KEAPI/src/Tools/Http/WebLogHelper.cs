/*
 * Writes readable traces of web requests and responses to a log4net logger at Info level, with
 * separator lines between blocks. Request and response logging returns early when Info is
 * disabled, then uses private helpers to format the request line, headers and URI. A response can
 * optionally be checked for a non-XML body, which is then dumped at Error level.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

using KE.API.Auth.Proxy;
using KE.API.ExternApiService;

using log4net;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Tools;

namespace KE.API.Tools.Http
{
    public static class WebLogHelper
    {
        /// <summary>
        /// A line of 80 hyphens that separates logged blocks.
        /// </summary>
        private static readonly string indentString = string.Join(string.Empty, Enumerable.Repeat("-", 80).ToArray());

        /// <summary>
        /// Writes only the method name, preceded by a blank line.
        /// </summary>
        public static void LogSoapRequest(this ILog log, string methodName, object[] args)
        {
            if (!log.IsInfoEnabled)
                return;
            log.Info("\n");
            log.Info("Выполнение удаленного метода " + methodName);
        }

        public static void LogWebRequestWithHeaders(this ILog log, WebRequest request)
        {
            log.LogWebRequest(request, true, null, null);
        }

        /// <summary>
        /// The serial number and thumbprint lines are skipped when empty, and the thumbprint is
        /// written upper-cased.
        /// </summary>
        public static void LogWebRequest(this ILog log, WebRequest request, bool logHeaders, string certificateSerialNumber, string certificateThumbprint)
        {
            if (request == null || !log.IsInfoEnabled)
                return;
            LogWebRequest(log, request);
            if (!string.IsNullOrEmpty(certificateSerialNumber))
                log.Info("Сертификат: " + certificateSerialNumber);
            if (!string.IsNullOrEmpty(certificateThumbprint))
                log.Info("Отпечаток сертификата: " + certificateThumbprint.ToUpper());
            if (logHeaders)
                LogHeaders(log, "Заголовки запроса на сервер:", request.Headers);
        }

        public static void LogWebResponseWithHeaders(this ILog log, WebResponse response, bool isSoapLog)
        {
            log.LogWebResponse(response, true, isSoapLog);
        }

        /// <summary>
        /// Writes the URL, then for HTTP responses a status line such as "HTTP/1.1 404 Not Found",
        /// then headers if asked, and for SOAP traffic the body-format check.
        /// </summary>
        public static void LogWebResponse(this ILog log, WebResponse response, bool logHeaders, bool isSoapLog)
        {
            if (response == null || !log.IsInfoEnabled)
                return;
            log.Info(indentString);
            log.Info("Ответ сервера: " + GetFullUriPath(response.ResponseUri));
            var httpWebResponse = response as HttpWebResponse;
            if (httpWebResponse != null)
                log.Info(string.Format("HTTP/{0} {1} {2}", httpWebResponse.ProtocolVersion, (int)httpWebResponse.StatusCode, httpWebResponse.StatusDescription));
            if (logHeaders)
                LogHeaders(log, "Заголовки ответа сервера:", response.Headers);
            if (isSoapLog)
                LogResponseInvalidFormat(log, response);
        }

        /// <summary>
        /// Logs the message length rather than its text, and adds the attachment count and
        /// compressed size only when there are files; files must not be null.
        /// </summary>
        public static void LogFeedbackRequest(this ILog log, WebRequest request, string message, string email, IFile[] files, long zippedFileSize)
        {
            LogWebRequest(log, request);
            log.Info(indentString);
            log.Info("Обращение в сервис \"Добро пожаловаться\"");
            log.Info("Сообщение: " + (message == null ? "<null>" : string.Format("{0} символов", message.Length)));
            log.Info("Обратный Email: " + (email ?? "<не указан>"));
            if (files.Length > 0)
                log.Info(string.Format("Прикреплено {0} файлов, сжатый размер: {1} байт", files.Length, zippedFileSize));
        }

        /// <summary>
        /// Puts all headers into a single Info entry, one "Name: value" line each after the title;
        /// nothing is written for a null or empty collection.
        /// </summary>
        private static void LogHeaders(ILog log, string logTitle, WebHeaderCollection headers)
        {
            if (headers == null || headers.Count <= 0)
                return;
            log.Info(indentString);
            var stringBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(logTitle))
                stringBuilder.AppendLine(logTitle);
            for (int index = 0; index < headers.Count; ++index)
                stringBuilder.Append(headers.Keys[index] + ": " + headers[index] + "\n");
            log.Info(stringBuilder);
        }

        /// <summary>
        /// The proxy line shows the proxy chosen for this request URI, and when proxy credentials
        /// exist, the BASIC user name for that URI is logged; the timeout is in milliseconds.
        /// </summary>
        private static void LogWebRequest(ILog log, WebRequest request)
        {
            if (request == null || !log.IsInfoEnabled)
                return;
            log.Info(indentString);
            log.Info("Метод HTTP запроса: " + request.Method);
            log.Info("Сервер - URL: " + GetFullUriPath(request.RequestUri));
            var webProxy = request.Proxy;
            if (webProxy != null)
            {
                var uri = webProxy.GetProxy(request.RequestUri);
                log.Info(string.Format("Прокси - URL: {0}, Порт {1}", uri.Host, uri.Port));
                if (webProxy.Credentials != null)
                    log.Info("Имя пользователя: " + webProxy.Credentials.GetCredential(request.RequestUri, "BASIC").UserName);
            }
            log.Info(string.Format("Таймаут: {0}", request.Timeout));
        }

        /// <summary>
        /// Compares only the first 8 characters of the content type, so "text/xml; charset=utf-8"
        /// passes while "application/soap+xml" or an empty type is reported. The whole body is then
        /// read to its end and decoded with RussianEncodings.Enc1251.
        /// </summary>
        private static void LogResponseInvalidFormat(ILog log, WebResponse response)
        {
            var contentType = response.ContentType ?? string.Empty;
            var str = contentType.Length > 8 ? contentType.Substring(0, 8) : contentType;
            if (str != "text/xml")
            {
                log.Error("Неправильный формат ответа сервера - " + str);
                using (var stream = response.GetResponseStream())
                using (var streamReader = new StreamReader(stream, RussianEncodings.Enc1251))
                {
                    var end = streamReader.ReadToEnd();
                    log.Error("ВХОДЯЩИЙ ПАКЕТ");
                    log.Error(end);
                }
            }
        }

        private static string GetFullUriPath(Uri uri)
        {
            if (!(uri == null))
                return uri.Scheme + "://" + uri.Host + uri.PathAndQuery;
            return string.Empty;
        }
    }
}
