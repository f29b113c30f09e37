/*
 * Emits IL for one FieldsContainer in two steps, each guarded by the container's filter functions.
 * First it computes the container's operation into its current field, and then it updates each
 * aggregate field through the aggregate function named in its AggrInfo. Filter names are resolved
 * through the dictionary supplied at construction, so an unknown name throws KeyNotFoundException
 * while compiling. The emitted code reads and writes fields on argument 0, the instance that holds
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Antlr4.Runtime;
using GrEmit;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.Infos;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    internal class VariableAggregator : IVariableAggregator
    {
        public VariableAggregator(Dictionary<string, MethodInfo> filterFunctionNameToMethodInfo,  IAggrFuncFactory aggrFuncFactory, IPathTokenizer tokenizer)
        {
            Tokenizer = tokenizer;
            FilterFunctionNameToMethodInfo = filterFunctionNameToMethodInfo;
            AggrFuncFactory = aggrFuncFactory;
        }

         private IAggrFuncFactory AggrFuncFactory { get; }
        private IPathTokenizer Tokenizer { get; }
        /// <summary>
        /// Shared map from filter function name to the method whose call takes part in the guard
        /// conditions.
        /// </summary>
        public Dictionary<string, MethodInfo> FilterFunctionNameToMethodInfo { get; }

        /// <summary>
        /// The mix step is emitted before the aggregates, so at run time the null test in the
        /// aggregate guard sees the field after it has been written in the same pass. AggrInfos
        /// without a Field are skipped.
        /// </summary>
        public void Aggregate(FieldsContainer fieldsContainer, IOperationCompilerFactory operationCompilerFactory, ICompilationContext context)
        {
            CalculateMixVariable(fieldsContainer, context, operationCompilerFactory);
            foreach (var aggrInfo in fieldsContainer.AggrInfos)
            {
                if (aggrInfo.Field != null)
                {
                    Aggregate(fieldsContainer, aggrInfo, context);
                }
            }
        }

        private void CalculateMixVariable(FieldsContainer container, ICompilationContext context, IOperationCompilerFactory operationCompilerFactory)
        {
            // A container without an Operation has no mix value to compute, so nothing is emitted
            // for this step.
            if (container.Operation == null)
            {
                return;
            }
            var il = context.Il;
            var current = container.CurrentFieldInfo;
            var filterMethods = container.FilterFunctionNames.Select(x => FilterFunctionNameToMethodInfo[x]).ToList();
            il.EmitIfThen(() =>
            {
                // For reference or nullable fields, the guard combines a null test on the current
                // field with the filters, so a field that already holds a value is not recomputed.
                // For value-type fields, the filters alone decide.
                if (current.FieldType.IsClassOrNullable())
                {
                    il.Ldarg(0);
                    il.Ldfld(current);
                    il.IsNull(current.FieldType);
                    il.EmitMethodAnds(filterMethods);
                    il.And();
                }
                else
                {
                    il.EmitMethodAnds(filterMethods);
                }
            },
            () =>
            {
                // The instance is pushed before the operation's code so that Stfld finds it
                // beneath the converted value on the stack.
                il.Ldarg(0);
                var operation = operationCompilerFactory.Compile(container.Operation, context);
                // The operation's result type can differ from the field's declared type, so the
                // value is converted before it is stored.
                il.ConvertType(operation.RealType, container.CurrentFieldInfo.FieldType);
                il.Stfld(current);
            });
            
        }

        private void Aggregate(FieldsContainer container, AggrInfo aggrInfo, ICompilationContext context)
        {
            
            var il = context.Il;
            if (aggrInfo.Field == null)
            {
                return;
            }
            var filterMethods = container.FilterFunctionNames.Select(x => FilterFunctionNameToMethodInfo[x]).ToList();
            il.EmitIfThen(_il =>
            {
                _il.EmitMethodAnds(filterMethods);
                // When the container's VarPath addresses an element, the guard omits the null test
                // on the current field and relies on the filters alone.
                var emitFilter = !Tokenizer.IsElementByPath(container.VarPath);
                if (emitFilter)
                {
                    _il.Ldarg(0);
                    _il.Ldfld(container.CurrentFieldInfo);
                    _il.IsNotNull(container.CurrentFieldInfo.FieldType);
                    // Combines the non-null test with the filter result left on the stack by
                    // EmitMethodAnds.
                    _il.And();
                }
                 
            },
                _il =>
                {
                    // The body is delegated to the aggregate emitter looked up by the function
                    // name, for example "sum", which receives both the container and this
                    // AggrInfo.
                    AggrFuncFactory.Get(aggrInfo.AggrFunc).Emit(_il, container, aggrInfo);
                }
            );

        }

    }
}
