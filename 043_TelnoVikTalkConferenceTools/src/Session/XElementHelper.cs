/*
 * Extension helpers over XElement. They read the id, type or any named attribute, returning null
 * when absent, and the local tag name without its namespace, which UserSession uses to route
 * stanzas.
 */
using System.Xml.Linq;

namespace TelnoVik.Talk.ConferenceTools.Session;

public static class XElementHelper
{
    public static string? GetId(this XElement element)
    {
        return element.Attribute("id")?.Value;
    }

    public static string GetTagName(this XElement element)
    {
        return element.Name.LocalName;
    }

    public static string? GetType(this XElement element)
    {
        return element.Attribute("type")?.Value;
    }
    
    public static string? GetAttributeValue(this XElement element, string name)
    {
        return element.Attribute(name)?.Value;
    }
}
