using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar
{
    /// <summary>
    /// Rewrites the shorthand forms of a property set into the plain ones before parsing.
    /// </summary>
    internal interface ISugarPreprocessor
    {
        XDocument Preprocess(XDocument document);
    }
}
