/*
 * Path token for an attribute; it keeps only the localName part that XmlHelper.SplitName extracts
 * from the given name.
 */
using Kontur.Forms.Flash.Utils;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    /// <summary>
    /// Токен атрибута
    /// </summary>
    internal class AttributeToken : Token
    {
        public AttributeToken(string value) : base(XmlHelper.SplitName(value).localName)
        {
        }
    }
}
