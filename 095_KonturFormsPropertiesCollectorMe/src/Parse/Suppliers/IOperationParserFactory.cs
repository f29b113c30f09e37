/*
 * Declares the factory that parsers call back into to build nested child operations and to look up
 * a parser by its type.
 */
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers
{
    internal interface IOperationParserFactory
    {
        IOperation Create(XElement element);
        T FindParser<T>() where T : IOperationParser;
    }
}
