/*
 * Maps XML elements to their operation parsers. On construction it scans its own assembly and
 * creates one instance of every concrete BaseOperationParser subclass, passing itself in as the
 * factory, so parsers can call Create for their child elements. Create picks the single parser
 * whose marker matches the element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Kontur.Forms.Core.TypeLoading;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers
{
    internal class OperationParserFactory: IOperationParserFactory
    {
        private readonly List<IOperationParser> parsers;

        public OperationParserFactory(AntlrProcessor antlrProcessor)
        {
            // Every subclass needs a public constructor taking the factory and the processor, or
            // Activator throws here.
            parsers = Assembly.GetAssembly(GetType()).
                               GetLoadableTypes().
                               Where(x => x.IsSubclassOf(typeof (BaseOperationParser)) && !x.IsAbstract).
                               Select(x => Activator.CreateInstance(x, this, antlrProcessor)).
                               Cast<IOperationParser>().
                               ToList();
        }

        public IOperation Create(XElement element)
        {
            var parser = FindParser(element);
            if (parser == null)
            {
                // An element that no parser matches stops the whole parse.
                throw new NotImplementedException($"Неизвестная операция '{element.Name.LocalName}'");
            }
            return parser.Create(element);
        }

        public T FindParser<T>() where T : IOperationParser
        {
            // Returns null when no parser has type T, and throws if more than one does.
            return (T)parsers.SingleOrDefault(p => p is T);
        }

        private IOperationParser FindParser(XElement element)
        {
            // SingleOrDefault throws if two parsers match the same element, and returns null when
            // none does.
            var parser = parsers.SingleOrDefault(p => p.Matches(element));
            return parser;
        }
    }
}
