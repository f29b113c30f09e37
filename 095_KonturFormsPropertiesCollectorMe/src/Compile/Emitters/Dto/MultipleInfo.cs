/*
 * Collects, per repeated path prefix, what is needed to generate that prefix's methods: the
 * variables' field containers, fields to reset with their paths, fields with default values and
 * index fields, plus the derived method names. MegaCooldownFunctionsContainer keeps, per prefix,
 * the names of the force-calculation and end-cooldown methods and returns null for an unknown
 * prefix.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto
{
    internal class MultipleInfo
    {
        public MultipleInfo(string pathPrefix)
        {
            PathPrefix = pathPrefix;
        }

        public string PathPrefix { get; }
        public List<FieldsContainer> FieldsContainers { get; } = new List<FieldsContainer>();
        public List<(FieldInfo FieldInfo, string Path)> FieldsForClear { get; } = new List<(FieldInfo, string)>();
        public List<(FieldInfo FieldInfo, decimal? DefaultValue)> FieldDefaults { get; } = new List<(FieldInfo, decimal?)>();

        public List<FieldInfo> IndexFieldInfos = new List<FieldInfo>();

        /// <summary>
        /// The prefix is appended unchanged: prefix "Items" gives "Clear_Items",
        /// "Count_Aggregate_Items" and "CountStartInc_Items".
        /// </summary>
        public string ClearMethodName => $"Clear_{PathPrefix}";
        public string CountAndAggregateMethodName => $"Count_Aggregate_{PathPrefix}";
        public string CountStartIncMethodName => $"CountStartInc_{PathPrefix}";

        /// <summary>
        /// A null field is skipped without error, so callers can pass optional fields directly; a
        /// duplicate field is added again.
        /// </summary>
        public void TryAddFieldForClear(FieldInfo field, string varPath)
        {
            if (field != null)
            {
                FieldsForClear.Add((field, varPath));
            }
        }
        
        public void TryAddFieldDefault(FieldInfo field, decimal? defaultValue)
        {
            if (field != null)
            {
                FieldDefaults.Add((field, defaultValue));
            }
        }
    }

    internal class MegaCooldownFunctionsContainer
    {
        private readonly Dictionary<string, (string forceMethodName, string endCooldownMethodName)> pathPrefixToCooldownFunctionName;
        
        public MegaCooldownFunctionsContainer()
        {
            pathPrefixToCooldownFunctionName = new Dictionary<string, (string, string)>();
        }

        public string GetForceMethodName(string prefix)
        {
            // An unknown prefix yields null rather than an exception; a null prefix throws
            // ArgumentNullException from ContainsKey.
            return !ContainsPrefix(prefix) 
                ? null 
                : this.pathPrefixToCooldownFunctionName[prefix].forceMethodName;
        }

        public string GetEndCooldownMethodName(string prefix)
        {
            return !ContainsPrefix(prefix) 
                ? null 
                : this.pathPrefixToCooldownFunctionName[prefix].endCooldownMethodName;
        }

        public void AddMethods(string prefix, string forceMethodName, string endCooldownMethodName)
        {
            // The indexer overwrites an earlier pair for the same prefix instead of throwing.
            pathPrefixToCooldownFunctionName[prefix] = (forceMethodName, endCooldownMethodName);
        }

        private bool ContainsPrefix(string prefix)
        {
            return this.pathPrefixToCooldownFunctionName.ContainsKey(prefix);
        }

    }
}
