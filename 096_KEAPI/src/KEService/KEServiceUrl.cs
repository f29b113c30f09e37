using System;

using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.KEService
{
    /// <summary>
    /// Формирует URI для обращения к KEService с учетом версионирования
    /// </summary>
    public class KEServiceUrl : IKEServiceUrl
    {
        /// <summary>
        /// Формирует URI для обращения к KEService с учетом версионирования
        /// </summary>
        /// <param name="serverNameOrUrl">Имя сервера или полный URL к КЭШу либо KEService</param>
        /// <returns>URI для обращения к KEService</returns>
        /// <exception cref="ArgumentException">Входной параметр не является именем сервера, ссылкой на сервер или корректным URL</exception>
        public Uri BuildKEServiceUri(string serverNameOrUrl)
        {
            // Whitespace input is rejected here before IsValid runs, so the caller gets the
            // specific null/empty message.
            if (string.IsNullOrWhiteSpace(serverNameOrUrl))
                throw new ArgumentException("serverNameOrUrl can't be null or empty or whitespace", "serverNameOrUrl");
            if (!IsValid(serverNameOrUrl))
                throw new ArgumentException("Указано невалидное имя сервера или ссылка. serverNameOrUrl='" + serverNameOrUrl + "'", "serverNameOrUrl");
            // Validation uses the raw string, but the built URI uses the trimmed, lower-cased
            // form.
            serverNameOrUrl = serverNameOrUrl.Trim().ToLowerInvariant();
            if (IsValidServerName(serverNameOrUrl))
            {
                // Only the exact host "localhost" gets plain http; every other bare name gets
                // https.
                var protocol = serverNameOrUrl.EqualsIgnoreCase("localhost") ? "http" : "https";
                return new Uri(protocol + "://" + serverNameOrUrl + "/" + keservicePath);
            }

            // A URL that already ends with "keservice.asmx" is returned unchanged below.
            var uri = new Uri(serverNameOrUrl);
            if (!IsRoot(uri))
                return uri;

            return new Uri(uri, keservicePath);
        }

        /// <summary>
        /// Конструирует веб-корень КЭШа на основе имени сервера или корректного URL
        /// </summary>
        /// <param name="serverNameOrUrl">
        /// Имя сервера, URL корня КЭШа, KEService, файлового сервера или путь к web-ресурсу внутри них
        /// </param>
        /// <returns>Корень КЭШа или null, если входная строка не является корректным именем сервера или URL</returns>
        public string TryBuildKEWebAddress(string serverNameOrUrl)
        {
            // Returns null instead of throwing for input that is neither a host name nor an
            // accepted URL.
            if (!IsValid(serverNameOrUrl))
                return null;
            return BuildKEWebAddress(serverNameOrUrl);
        }

        /// <summary>
        /// Конструирует корень КЭШа на основе имени сервера или корректного URL
        /// </summary>
        /// <param name="serverNameOrUrl">
        /// Имя сервера, URL корня КЭШа, KEService, файлового сервера или путь к web-ресурсу внутри них
        /// </param>
        /// <returns>Корень КЭШа</returns>
        /// <exception cref="ArgumentException">Входной параметр не является именем сервера, ссылкой на сервер или корректным URL</exception>
        public string BuildKEWebAddress(string serverNameOrUrl)
        {
            var uri = BuildKEServiceUri(serverNameOrUrl);
            // Keeps only scheme, host and any non-default port, dropping the path.
            return uri.Scheme + "://" + uri.Authority;
        }

        /// <summary>
        /// Проверяет возможность конструирования веб-корня КЭШ для переданного имени сервера или URL
        /// </summary>
        public bool IsValid(string serverNameOrUrl)
        {
            return IsValidServerName(serverNameOrUrl) || IsValidUrl(serverNameOrUrl);
        }

        /// <summary>
        /// Проверяет корректность имени сервера. Например название узла, имя хоста, доменное имя или IP-адрес
        /// </summary>
        private bool IsValidServerName(string serverName)
        {
            // Accepts DNS names, IPv4 and IPv6 literals; a full URL with a scheme is not a host
            // name and falls through to IsValidUrl.
            return Uri.CheckHostName(serverName) != UriHostNameType.Unknown;
        }

        /// <summary>
        /// Проверяет корректность полного URL. Сверяет, является ли путь URL корнем или заканчивается ли он на "keservice.asmx"
        /// </summary>
        private bool IsValidUrl(string url)
        {
            // Backslashes are rejected outright, and the Uri constructor is never reached for
            // them.
            if (string.IsNullOrWhiteSpace(url) || url.Contains("\\"))
                return false;
            try
            {
                var uri = new Uri(url);
                // Only http or https, and the path must be either "/" or end in "keservice.asmx";
                // any other path is invalid.
                return (uri.Scheme.EqualsIgnoreCase(Uri.UriSchemeHttps) || uri.Scheme.EqualsIgnoreCase(Uri.UriSchemeHttp)) &&
                       (IsRoot(uri) || uri.AbsolutePath.EndsWithIgnoreCase(keserviceName));
            }
            catch (UriFormatException ex)
            {
                // A malformed URL is logged and treated as invalid rather than rethrown.
                log.Error("Ошибка при создании Uri из строки '" + url + "'", ex);
                return false;
            }
        }

        private bool IsRoot(Uri uri)
        {
            return uri.AbsolutePath == "/";
        }

        private const string keservicePath = @"keservice/keservice.asmx";
        private const string keserviceName = "keservice.asmx";
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("");
    }
}
