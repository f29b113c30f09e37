/*
 * Parses and rebuilds SDP fmtp parameter strings as a key-to-value dictionary. CodecPicker uses it
 * to edit H264 parameters, and DisplayResolutionPicker uses it to read decoder limits.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TelnoVik.Talk.Sip.Common.Codecs
{
    //Записанный в sdp как дополнительная инфа о формате данных, например H264 - https://datatracker.ietf.org/doc/html/rfc6184.
    internal class FmtpOption
    {
        /// <summary>
        /// Shared instance returned for null or empty input, so those callers all get the same
        /// dictionary object.
        /// </summary>
        public static FmtpOption Empty = new FmtpOption
            {
                Options = new Dictionary<string, string>()
            };

        public IDictionary<string, string> Options { get; private set; } = null!;

        public static FmtpOption Parse(string fmtpString)
        {
            if (string.IsNullOrEmpty(fmtpString))
                return Empty;
            var result = new Dictionary<string, string>();

            // Entries are split on ";" and trimmed, and each must split on "=" into exactly two
            // parts or it is dropped. A later duplicate key overwrites an earlier one, and keys
            // are case-sensitive. For example, "max-fs=3600; max-mbps=108000" gives two entries.
            var splits = fmtpString.Split(";", System.StringSplitOptions.TrimEntries);
            if (!splits.Any())
                return Empty;
            foreach (var fmtpIndent in splits)
            {
                var keyValue = fmtpIndent.Split("=");
                if (keyValue.Length == 2)
                    result[keyValue[0]] = keyValue[1];
            }

            return new FmtpOption
                {
                    Options = result
                };
        }

        public static FmtpOption Create(IEnumerable<KeyValuePair<string, string>> options)
        {
            // Copies the pairs into a new dictionary; duplicate keys make the constructor throw.
            var optionsDictionary = new Dictionary<string, string>(options);
            return new FmtpOption
                {
                    Options = optionsDictionary
                };
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            // Entries are joined as key=value with "; " between them, in the dictionary's
            // enumeration order.
            foreach (var keyValue in Options)
            {
                if (builder.Length == 0)
                    builder.Append($"{keyValue.Key}={keyValue.Value}");
                else
                    builder.Append($"; {keyValue.Key}={keyValue.Value}");
            }

            return builder.ToString();
        }
    }
}
