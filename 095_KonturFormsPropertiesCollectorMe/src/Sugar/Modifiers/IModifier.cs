using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    /// <summary>
    /// One shorthand rewrite, applied to each element it suits.
    /// </summary>
    internal interface IModifier
    {
        void Modify(XElement root, XElement element);
        bool IsSuitable(XElement element);
    }
}
