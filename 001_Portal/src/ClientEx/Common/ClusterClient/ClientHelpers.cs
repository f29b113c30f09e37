// Small helpers the request factories use that the first commit does not hold.
using System;
using System.Globalization;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Common.ClusterClient
{
    internal static class HttpMethods
    {
        public const string Get = RequestMethods.Get;
        public const string Post = RequestMethods.Post;
        public const string Put = RequestMethods.Put;
        public const string Delete = RequestMethods.Delete;
    }
}

namespace Portal.Common
{
    internal static class DateFormatter
    {
        /// <summary>A date as the services read it in a query, e.g. 2024-03-01.</summary>
        public static string FormatDate(DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}
