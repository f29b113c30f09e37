using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    /// <summary>
    /// A property to raise: its name template, value operation, scenarios and collecting mode.
    /// </summary>
    internal interface IPropertyInfo
    {
        string Name { get; }
        bool AllowNull { get; }
        string Description { get; }
        IOperation RootOperation { get; }
        List<string> AddScenarios { get; }
        PropertyCollectingMode Mode { get; }
        string Match { get; }
    }

    /// <summary>
    /// A variable read straight from a document path, with the filters on the path's steps.
    /// </summary>
    internal interface IRawVariableInfo
    {
        string Name { get; }
        string Path { get; }
        string FilterPrefix { get; }
        Dictionary<string, FilterInfo> PathPrefixToFilterInfo { get; }
        bool FromFilter { get; }
        List<(string AggrFunc, string Prefix)> AggrFuncs { get; }
        List<IFunctionInfo> FunctionCallInfos { get; }
    }

    /// <summary>
    /// A variable read from a path and then computed by an operation on each repeated element.
    /// </summary>
    internal interface IMixVariableInfo : IRawVariableInfo, ICalculatedVariableInfo
    {
        new string Name { get; }
        ValueType Type { get; }
    }

    /// <summary>
    /// A variable computed by an operation over other variables.
    /// </summary>
    internal interface ICalculatedVariableInfo
    {
        string Name { get; }
        IOperation RootOperation { get; }
    }

    /// <summary>
    /// A group of properties: one property, several, or a choice between cases.
    /// </summary>
    internal interface IPropertiesScope
    {
        IEnumerable<string> GetUsedScenarios();
        bool UsedInScenario(string scenario);
        IPropertiesScope GetForScenario(string scenario);
        IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet, PropertyCollectingMode? propertyCollectingMode = null);
        IEnumerable<IPropertyInfo> GetUsedProperties();
    }

    /// <summary>
    /// A piece of a format template: constant text or a placeholder.
    /// </summary>
    internal interface IFormatItem
    {
    }

    internal interface IRegexCallInfo
    {
        string Name { get; }
        string Pattern { get; }
    }

    /// <summary>
    /// A parsed path with its filters, the variables they read and the predicates they call.
    /// </summary>
    internal interface IPathContainer
    {
        List<IFunctionInfo> FunctionCallInfos { get; }
        string Path { get; }
        Dictionary<string, FilterInfo> PathPrefixToFilterInfo { get; }
        List<IRawVariableInfo> RawVariableInfos { get; }
    }
}
