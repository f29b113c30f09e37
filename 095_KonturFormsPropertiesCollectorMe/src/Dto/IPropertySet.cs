using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto
{
    /// <summary>
    /// A parsed property set: the properties to raise, the variables they read, and the plugins,
    /// regexes and functions they call.
    /// </summary>
    internal interface IPropertySet
    {
        IPropertiesScope PropertiesScope { get; }
        IRawVariableInfo[] RawVariableInfos { get; }
        IMixVariableInfo[] MixVariableInfos { get; }
        ICalculatedVariableInfo[] CalculatedVariableInfos { get; }
        string[] PluginNames { get; }
        string[] RegexPatterns { get; }
        IFunctionInfo[] FunctionInfos { get; }
        IFunctionInfo[] AggrFunctionInfos { get; }
        IEnumerable<string> GetUsedPaths();
    }
}
