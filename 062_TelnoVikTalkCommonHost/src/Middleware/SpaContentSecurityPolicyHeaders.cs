/*
 * Computes the Content-Security-Policy and report-only header values once, at construction. It
 * reads index.html from the file provider and hashes the text of each inline script with SHA-256.
 * Those hashes are folded into the script-src directive of both policies. The middleware later
 * reads the two properties and applies them only to HTML responses.
 */
using Microsoft.Extensions.FileProviders;

using TelnoVik.Talk.Common.Host.Configuration;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;


namespace TelnoVik.Talk.Common.Host.Middleware
{
    public partial class SpaContentSecurityPolicyHeaders
    {
        public SpaContentSecurityPolicyHeaders(ContentSecurityPolicyConfiguration configuration, IFileProvider fileProvider)
        {
            var scriptHashes = ExtractScriptHashes(ReadIndexHtml(fileProvider));

            ContentSecurityPolicy = BuildCspValue(configuration, scriptHashes);
            // A null ReportOnly section makes this property null, which the middleware treats as
            // no header.
            ContentSecurityPolicyReportOnly = BuildCspValue(configuration.ReportOnly, scriptHashes);
        }

        internal static bool ShouldApplyTo(string contentType) => contentType?.Contains("text/html") == true;

        public string ContentSecurityPolicy { get; }
        public string ContentSecurityPolicyReportOnly { get; }

        private static string ReadIndexHtml(IFileProvider fileProvider)
        {
            var file = fileProvider.GetFileInfo("index.html");
            // A missing index.html gives an empty string, so no hashes are produced and script-src
            // holds only the configured sources.
            if (!file.Exists || file.IsDirectory)
                return string.Empty;
            using var stream = file.CreateReadStream();
            using var streamReader = new StreamReader(stream);
            return streamReader.ReadToEnd();
        }

        private static string BuildCspValue(ContentSecurityPolicyConfigurationBase configuration, IList<string> scriptHashes)
        {
            if (configuration == null)
                return null;

            var builder = new StringBuilder();
            Append(builder, "default-src", configuration.DefaultSrc);
            Append(builder, "child-src", configuration.ChildSrc);
            Append(builder, "connect-src", configuration.ConnectSrc);
            if (!string.IsNullOrWhiteSpace(configuration.ScriptSrc))
                builder.Append($"script-src {configuration.ScriptSrc} {string.Join(" ", scriptHashes)};".Trim());
            Append(builder, "style-src", configuration.StyleSrc);
            Append(builder, "img-src", configuration.ImgSrc);
            Append(builder, "media-src", configuration.MediaSrc);
            Append(builder, "font-src", configuration.FontSrc);
            Append(builder, "worker-src", configuration.WorkerSrc);
            Append(builder, "frame-src", configuration.FrameSrc);
            Append(builder, "frame-ancestors", configuration.FrameAncestors);
            Append(builder, "object-src", configuration.ObjectSrc);
            Append(builder, "report-uri", configuration.ReportUri);
            return builder.ToString();
        }

        private static IList<string> ExtractScriptHashes(string html)
        {
            var hashes = new List<string>();

            foreach (Match match in ScriptRegex().Matches(html))
            {
                // Group 1 is the text between the tags. The lazy, single-line pattern lets a
                // script span several lines and stops at the first closing tag. Scripts that are
                // blank or whitespace-only, such as ones loaded through src, get no hash.
                var script = match.Groups[1].Value;
                if (string.IsNullOrWhiteSpace(script))
                    continue;

                using var sha = SHA256.Create();

                var contentBytes = Encoding.UTF8.GetBytes(script);
                var hashBytes = sha.ComputeHash(contentBytes);
                var hash = Convert.ToBase64String(hashBytes);

                hashes.Add("'sha256-" + hash + "'");
            }

            // Identical inline scripts produce one hash, not several.
            return hashes.Distinct().ToList();
        }

        [GeneratedRegex("<script[^>]*>(.*?)</script>", RegexOptions.Compiled | RegexOptions.Singleline)]
        private static partial Regex ScriptRegex();

        /// <summary>
        /// A blank value drops the whole directive. Directives are written back to back, each
        /// ending in a semicolon, for example "default-src 'self';img-src *;".
        /// </summary>
        internal static void Append(StringBuilder builder, string directive, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                builder.Append($"{directive} {value};");
        }
    }
}
