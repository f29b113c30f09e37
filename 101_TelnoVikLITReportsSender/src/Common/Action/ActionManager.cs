/*
 * Static registry from component type to adapter. The static constructor fills it once by scanning
 * this assembly for concrete ActionAdapter subclasses and creating each one through its
 * parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Common.Action
{
    public sealed class ActionManager
    {
        static ActionManager()
        {
            FindAndRegisterAdapters();
        }

        [CanBeNull]
        public static ActionAdapter FindAdapter(Component component)
        {
            // Walks up the base types, so a subclass of Button gets the Button adapter. Returns
            // null when no type in the chain is registered.
            for (var componentType = component.GetType(); componentType != null; componentType = componentType.BaseType)
                if (adapters.ContainsKey(componentType))
                    return adapters[componentType];
            return null;
        }

        private static void FindAndRegisterAdapters()
        {
            var assembly = typeof(ActionManager).Assembly;
            var adapterTypes = assembly.GetTypes();
            foreach (var t in adapterTypes)
                if (t.IsSubclassOf(typeof(ActionAdapter)) && !t.IsAbstract)
                {
                    var adapter = (ActionAdapter)Activator.CreateInstance(t);
                    // When two adapters claim the same component type, the first one found by
                    // GetTypes keeps the slot.
                    if (!adapters.ContainsKey(adapter.ComponentType))
                        adapters.Add(adapter.ComponentType, adapter);
                }
        }

        private static readonly Dictionary<Type, ActionAdapter> adapters = new Dictionary<Type, ActionAdapter>();
    }
}
