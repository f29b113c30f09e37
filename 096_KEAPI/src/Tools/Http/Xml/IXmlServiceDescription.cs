/*
 * Looks up links in an XML service description by relation, with a template flag that defaults to
 * false.
 */
using System;

namespace KE.API.Tools.Http.Xml
{
    public interface IXmlServiceDescription
    {
        Uri GetUri(string relation, bool template = false);
        string GetLinkHref(string relation, bool template = false);
        Link GetLink(string relation, bool template = false);
        Link FindLink(string relation, bool template = false);

        Link[] Links { get; }
    }
}
