/*
 * Compiles a reference to a plugin by name. Static plugins are looked up in a type map built on
 * first use and represented by a null of that type on the stack, while instance plugins are read
 * from the field the compilation context supplies for the name, loaded from argument 0. Either way
 * the pushed value's type is converted into the operation's result type.
 */
using System;
using System.Collections.Generic;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class PluginOperationCompiler : OperationCompilerBase<PluginOperation>
    {
        /// <summary>
        /// Plugin types by name, filled on the first static lookup and reused by this instance
        /// afterwards.
        /// </summary>
        private Dictionary<string, Type> propertiesCollectorPlugins;

        public PluginOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Plugin, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(PluginOperation operation, ICompilationContext context)
        {
            string pluginName = operation.PluginName;
            
            
            if (operation.IsStatic)
            {
                Type pluginType;
                if (!GetPropertiesCollectorPlugins().TryGetValue(pluginName, out pluginType))
                {
                    throw new InvalidOperationException("Не найден плагин " + pluginName);
                }
                // A static plugin has no instance, so only a null typed as the plugin type is
                // pushed; that type is what the result reports.
                context.Il.LoadNull(pluginType);
                return pluginType.ToOperationResult();
            }
            var pluginField = context.GetPluginField(pluginName);
            context.Il.Ldarg(0);
            context.Il.Ldfld(pluginField);
            return pluginField.FieldType.ToOperationResult();
        }

        private Dictionary<string, Type> GetPropertiesCollectorPlugins()
        {
            return propertiesCollectorPlugins ?? (propertiesCollectorPlugins = PluginsHelper.ConstructPluginsInfo());
        }
    }
}
