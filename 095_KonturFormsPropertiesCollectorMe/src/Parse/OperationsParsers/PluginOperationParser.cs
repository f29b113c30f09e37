/*
 * Parses a 'plugin' XML element into a PluginOperation from its required 'name' attribute and its
 * optional 'static' flag; child elements are not looked at. Parse returns the concrete
 * PluginOperation type for callers that need it, and Create simply delegates to Parse.
 */
using System;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class PluginOperationParser : BaseOperationParser, IPluginOperationParser
    {
        public PluginOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("plugin", operationFactory, antlrProcessor)
        {
        }

        public PluginOperation Parse(XElement element)
        {
            var pluginName = element.Attribute("name")?.Value;
            // Only a missing attribute throws; an attribute with an empty value passes this check.
            if (pluginName == null)
                throw new InvalidOperationException("У элемента `plugin` должен быть атрибут `name`");
            
            return new PluginOperation(pluginName, IsStatic(element));
        }

        public override IOperation Create(XElement element) => Parse(element);

        /// <summary>
        /// Returns false when the 'static' attribute is absent. Otherwise bool.TryParse decides: it
        /// accepts 'true' or 'false' in any letter case and with surrounding whitespace, so ' TRUE
        /// ' gives true, while any other text such as 'yes' throws.
        /// </summary>
        private static bool IsStatic(XElement element)
        {
            var staticAttribute = element.Attribute("static");
            if (staticAttribute == null)
                return false;

            var isStatic = bool.TryParse(staticAttribute.Value, out bool result);
            if (!isStatic)
                throw new InvalidOperationException(
                    "Атрибут `static` элемента `plugin` должен иметь значение `true` или `false`");

            return result;
        }
    }
}
