/*
 * Looks up links in a JSON service description by their rel value, using the Link type from the
 * Xml namespace.
 */
using System;
using KE.API.Tools.Http.Xml;

// ReSharper disable once CheckNamespace
namespace KE.API.Tools.Http.Json
{
    public interface IJsonServiceDescription
    {
        Uri GetUri(string rel);
        string GetLinkHref(string rel);
        Link GetLink(string rel);
        Link FindLink(string rel);

        Link[] Links { get; }
    }
}
