/*
 * Describes one calculated variable for IL emission: its name, path and operation, the generated
 * field holding its current value, the parent-count field, its filter function names and its
 * aggregates. The aggregate emitters read CurrentFieldInfo as the value to aggregate and compare
 * CountParentFieldInfo with 1 for the "first" function.
 */
using System.Collections.Generic;
using System.Reflection;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto
{
    internal class FieldsContainer
    {
        /// <summary>
        /// A public readonly field: the list reference is fixed but its items can still change.
        /// </summary>
        public readonly List<AggrInfo> AggrInfos;
        public string VarName { get; }
        public string VarPath { get; }
        public IOperation Operation { get; }
        public FieldInfo CurrentFieldInfo { get; }
        public FieldInfo CountParentFieldInfo { get; }
        public List<string> FilterFunctionNames { get; }

        public FieldsContainer(
            string varName,
            string varPath,
            FieldInfo currentFieldInfo,
            List<string> filterFunctionNames,
            FieldInfo countParentFieldInfo,
            List<AggrInfo> aggrInfos,
            IOperation operation)
        {
            CurrentFieldInfo = currentFieldInfo;
            VarName = varName;
            VarPath = varPath;
            FilterFunctionNames = filterFunctionNames;
            CountParentFieldInfo = countParentFieldInfo;
            Operation = operation;
            AggrInfos = aggrInfos;
        }
    }
}
