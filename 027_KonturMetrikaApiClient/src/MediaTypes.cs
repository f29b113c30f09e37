/*
 * Holds the parsed "application/json" media type shared by the options.
 */
using System.Net.Http.Headers;

namespace Kontur.Metrika.ApiClient
{
    internal static class MediaTypes
    {
        public static readonly MediaTypeHeaderValue Json =MediaTypeHeaderValue.Parse("application/json");
    }
}
