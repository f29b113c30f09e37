/*
 * Declares the parser contracts: one that recognises an element and builds an IOperation from it,
 * and a plugin variant that can also return a PluginOperation.
 */
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    /// <summary>
    /// Parses the element of one operation kind.
    /// </summary>
    internal interface IOperationParser
    {
        IOperation Create(XElement element);
        bool Matches(XElement element);
    }

    internal interface IPluginOperationParser : IOperationParser
    {
        PluginOperation Parse(XElement element);
    }
}
