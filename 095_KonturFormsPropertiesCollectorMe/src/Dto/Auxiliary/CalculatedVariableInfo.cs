/*
 * Immutable pairing of a name with the operation tree that computes it; both values are set once
 * in the constructor and never change afterwards.
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class CalculatedVariableInfo : ICalculatedVariableInfo
    {
        public CalculatedVariableInfo(string name, IOperation rootOperation)
        {
            Name = name;
            RootOperation = rootOperation;
        }

        public string Name { get; }

        public IOperation RootOperation { get; }
    }
}
