/*
 * Path token for an element: the localName part from XmlHelper.SplitName, plus a flag the visitors
 * set for multiple-element grammar nodes.
 */
using Kontur.Forms.Flash.Utils;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path
{
    /// <summary>
    /// Токен элемента
    /// </summary>
    internal class ElementToken : Token
    {
        public readonly bool IsMultiple;

        public ElementToken(string value, bool isMultiple) : base(XmlHelper.SplitName(value).localName)
        {
            IsMultiple = isMultiple;
        }
    }
}
