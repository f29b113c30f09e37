/*
 * An immutable record of a parsed function: its name, its parameters in declaration order, and the
 * body operation that FunctionInfoParser built from the function's single body child.
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class FunctionInfo : IFunctionInfo
    {
        public FunctionInfo(string name, IFunctionParameter[] functionParameters, IOperation body)
        {
            Name = name;
            FunctionParameters = functionParameters;
            Body = body;
        }

        public string Name { get; }

        public IFunctionParameter[] FunctionParameters { get; }

        public IOperation Body { get; }
    }
}
