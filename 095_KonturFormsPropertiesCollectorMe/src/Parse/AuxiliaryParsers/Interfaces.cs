/*
 * Contracts for parsing the XML of a property set into its info objects. Every element parser here
 * pairs Parse with IsSuitable, so a caller can test an XElement before parsing it. The raw and mix
 * variable parsers also take a list of aggregate functions from outside the element, which
 * IAggrFuncParser reads from the whole document.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    /// <summary>
    /// Parses a path of the path grammar into its filters and the variables they read.
    /// </summary>
    internal interface IAntlrProcessor
    {
        PathContainer Process(string match);
    }

    /// <summary>
    /// A function of a property set: its name, parameters and body.
    /// </summary>
    internal interface IFunctionInfo
    {
        string Name { get; }
        IFunctionParameter[] FunctionParameters { get; }
        IOperation Body { get; }
    }

    internal interface IFunctionParameter
    {
        string Name { get; }
        /// <summary>
        /// A parameter's type is a ValueType, the same enum the literal and cast operations use.
        /// </summary>
        ValueType Type { get; }
    }

    internal interface IRawVariableInfoParser
    {
        /// <summary>
        /// Returns a list because one element can yield several raw variable infos.
        /// </summary>
        List<IRawVariableInfo> Parse(XElement element, List<(string, string)> aggrFuncs);
        bool IsSuitable(XElement element);
    }

    internal interface IMixVariableInfoParser
    {
        (List<IRawVariableInfo> ComputingInfos, IMixVariableInfo MixVariableInfo) Parse(XElement element, List<(string aggrFunc, string match)> aggrFuncs);
        /// <summary>
        /// The tuple from Parse carries the raw infos the mix variable reads, separate from the mix
        /// variable info itself.
        /// </summary>
        bool IsSuitable(XElement element);
    }

    internal interface ICalculatedVariableInfoParser
    {
        ICalculatedVariableInfo Parse(XElement element);
        bool IsSuitable(XElement element);
    }

    internal interface IFunctionInfoParser
    {
        IFunctionInfo Parse(XElement element);
        bool IsSuitable(XElement element);
    }

    internal interface IPropertyInfoParser
    {
        IPropertyInfo Parse(XElement element);
        bool IsSuitable(XElement element);
    }

    internal interface IPropertiesScopesParser
    {
        IPropertiesScope Parse(XElement element);
        bool IsSuitable(XElement element);
    }

    internal interface IAggrFuncParser
    {
        /// <summary>
        /// Takes the whole document as well as the variable element, so aggregate functions can be
        /// found outside that element.
        /// </summary>
        List<(string aggrFunc, string match)> GetAggrFuncs(XDocument xml, XElement variable);
    }
}
