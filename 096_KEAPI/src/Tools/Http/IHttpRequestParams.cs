/*
 * Describes a single HTTP call: the relative path segments, query arguments, headers, an optional
 * byte range and the content negotiation fields.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace KE.API.Tools.Http
{
    public interface IHttpRequestParams
    {
        /// <summary>
        /// Sets the Range property, with both bounds given as long values.
        /// </summary>
        void SetRange(long from, long to);
        /// <summary>
        /// Both adders return the params object, so calls can be chained.
        /// </summary>
        IHttpRequestParams AddArg(string name, string value);
        IHttpRequestParams AddCustomHeader(string name, string value);
        IList<string> RelativePath { get; }
        /// <summary>
        /// Method has only a getter, while WebMethod can also be set.
        /// </summary>
        string Method { get; }
        string WebMethod { get; set; }
        string ContentType { get; set; }
        string Accept { get; set; }

        IDictionary<string, string> Args { get; }
        IDictionary<string, string> Headers { get; }
        Range Range { get; }
    }
}
