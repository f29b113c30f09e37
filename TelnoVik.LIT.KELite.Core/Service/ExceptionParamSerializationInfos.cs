// TelnoVik.LIT.KELite.Core.Service: values a failure carries (in Exception.Data) written into the failure's technical
// details that the program keeps, and read back from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Service
{
    /// <summary>One parameter of a failure: written as a line "#Name: value" a value.</summary>
    public class ExceptionParamSerializationInfo
    {
        public ExceptionParamSerializationInfo(string paramName)
        {
            ParamName = paramName ?? throw new ArgumentNullException(nameof(paramName));
        }

        public string ParamName { get; }

        private string Prefix => "#" + ParamName + ": ";

        /// <summary>The lines of the values the exception (or an inner one) carries under the name; empty when none.</summary>
        public string Serialize(Exception exception)
        {
            var builder = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (!current.Data.Contains(ParamName))
                    continue;
                var value = current.Data[ParamName];
                var values = value is string single ? new[] {single} : (value as IEnumerable)?.Cast<object>().Select(v => Convert.ToString(v)) ?? new[] {Convert.ToString(value)};
                foreach (var item in values)
                    builder.AppendLine(Prefix + item);
            }
            return builder.ToString();
        }

        public IList<string> Deserialize(string exceptionData)
        {
            if (string.IsNullOrEmpty(exceptionData))
                return new List<string>();
            return exceptionData.Split(new[] {"\r\n", "\n"}, StringSplitOptions.None)
                                .Where(line => line.StartsWith(Prefix, StringComparison.Ordinal))
                                .Select(line => line.Substring(Prefix.Length).Trim())
                                .ToList();
        }
    }

    public static class ExceptionParamSerializationInfos
    {
        /// <summary>The serial numbers of the certificates a package was encrypted to (a failure to decrypt it carries them).</summary>
        public static readonly ExceptionParamSerializationInfo Recipients = new ExceptionParamSerializationInfo("Recipients");

        public static readonly ExceptionParamSerializationInfo[] All = {Recipients};

        /// <summary>The failure's technical details: the exception as text, then the lines of its known parameters.</summary>
        public static string SerializeException(Exception exception) =>
            exception == null ? string.Empty : exception + Environment.NewLine + string.Concat(All.Select(info => info.Serialize(exception)));

        /// <summary>The values of the parameter written in the failure's technical details.</summary>
        public static IList<string> FindParameterValues(this IBadTransactionInfo badTransactionInfo, string paramName)
        {
            var info = All.FirstOrDefault(i => i.ParamName == paramName) ?? new ExceptionParamSerializationInfo(paramName);
            return info.Deserialize(badTransactionInfo?.ExceptionData);
        }
    }
}
