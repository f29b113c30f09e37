/*
 * An immutable pair of a function parameter's name and value type, built by FunctionInfoParser
 * from each child of 'parameters'.
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class FunctionParameter : IFunctionParameter
    {
        public static string ServiceParamName = "__service_param1";

        public FunctionParameter(string name, ValueType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public ValueType Type { get; }
    }
}
