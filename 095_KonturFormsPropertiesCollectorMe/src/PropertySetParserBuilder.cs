/*
 * Assembles the rules parser as one object graph: a single AntlrProcessor built on a Visitor is
 * shared by an OperationParserFactory and by the parsers that take the processor directly. That
 * factory is in turn shared by the parsers for property scopes, property info, variables,
 * functions, aggregates and plugin operations. The two public entry points differ only in the
 * sugar preprocessor they pass to BuildInternal, which XmlPropertiesCollector.GetPropertySet also
 * calls with a preprocessor of the caller's choice.
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Parse;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Sugar;

namespace Kontur.Forms.PropertiesCollector.Mechanics
{
    internal static class PropertySetParserBuilder
    {
        public static IPropertySetParser Build() =>
            BuildInternal(SugarPreprocessorBuilder.Build());

        public static IPropertySetParser BuildWithSupportInnerPath() =>
            BuildInternal(SugarPreprocessorBuilder.BuildWithSupportInnerPath());

        /// <summary>
        /// A fresh graph is built on each call, so parsers from separate calls share no processor
        /// or factory.
        /// </summary>
        internal static IPropertySetParser BuildInternal(ISugarPreprocessor preprocessor)
        {
            var processor = new AntlrProcessor(new Visitor());
            var operationParserFactory = new OperationParserFactory(processor);

            var propertiesScopesParser = new PropertiesScopesParser(
                new PropertyInfoParser(operationParserFactory),
                operationParserFactory);
            var rawVariableInfoParser = new RawVariableInfoParser(processor);
            var mixVariableVariableInfoParser = new MixVariableInfoParser(processor, operationParserFactory);
            var calculatedVariableInfoParser = new CalculatedVariableInfoParser(operationParserFactory);
            var funcParser = new FunctionInfoParser(operationParserFactory);
            var aggrParser = new AggrFuncParser(operationParserFactory);
            var pluginFunctionParser = new PluginOperationParser(operationParserFactory, processor);
            // Arguments are positional; keep them in the order of the PropertySetParser
            // constructor, with the preprocessor between the function parser and the aggregate
            // parser.
            return new PropertySetParser(
                propertiesScopesParser,
                rawVariableInfoParser,
                mixVariableVariableInfoParser,
                calculatedVariableInfoParser,
                pluginFunctionParser,
                funcParser,
                preprocessor,
                aggrParser
            );
        }
    }
}
