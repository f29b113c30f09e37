/*
 * Operation node tagged Plugin, identified by a name and an IsStatic flag. It references no
 * operations and reports no used variables, whatever propertySet is passed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class PluginOperation : OperationBase
    {
        public PluginOperation(string pluginName, bool isStatic)
            : base(OperationType.Plugin)
        {
            PluginName = pluginName;
            IsStatic = isStatic;
        }

        public string PluginName { get; }
        public bool IsStatic { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Enumerable.Empty<string>();
        }
    }
}
