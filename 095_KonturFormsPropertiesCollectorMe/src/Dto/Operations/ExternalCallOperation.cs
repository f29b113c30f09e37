/*
 * Describes a call by method name, parameter signature, argument operations and a target
 * operation. Its used variables are the arguments' variables followed by the target's.
 */
using System.Collections.Generic;
using System.Linq;

using Kontur.Forms.Flash.Utils.Emit;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class ExternalCallOperation : OperationBase
    {
        public ExternalCallOperation(string methodName, List<ParameterDescription> signature, List<IOperation> parameters, IOperation target,
                                     string methodWithSignature)
            : base(OperationType.ExternalCall)
        {
            Parameters = parameters;
            Target = target;
            MethodWithSignature = methodWithSignature;
            MethodName = methodName;
            Signature = signature;
        }

        public string MethodName { get; }
        public List<ParameterDescription> Signature { get; }
        public List<IOperation> Parameters { get; }
        public IOperation Target { get; }
        public string MethodWithSignature { get; }

        /// <summary>
        /// True when any signature entry is marked IsOut; an empty Signature gives false.
        /// </summary>
        public bool HasOutParameter => Signature.Any(x => x.IsOut);

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            // Target is dereferenced unconditionally, so it must be non-null. Duplicates across
            // the arguments and the target are kept.
            return Parameters.SelectMany(p => p.GetDirectlyUsedVariables(propertySet))
                    .Concat(Target.GetDirectlyUsedVariables(propertySet));
        }
    }
}
