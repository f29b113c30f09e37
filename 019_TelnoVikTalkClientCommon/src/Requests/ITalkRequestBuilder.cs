/*
 * Builds an HTTP request body; Build may return null for none.
 */
using System.Net.Http;

namespace TelnoVik.Talk.Client.Common.Requests;

public interface ITalkRequestBuilder
{
    HttpContent? Build();
}
