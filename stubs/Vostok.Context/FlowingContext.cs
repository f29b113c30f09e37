// Stand-in for Vostok.Context (not served by any registry): named properties that flow with the async
// execution context (set in a caller, read in the calls it makes).
using System.Collections.Generic;
using System.Threading;

namespace Vostok.Context
{
    public static class FlowingContext
    {
        public static IContextProperties Properties { get; } = new ContextProperties();
    }

    public interface IContextProperties
    {
        IReadOnlyDictionary<string, object> Current { get; }

        bool Set(string name, object value, bool allowOverwrite = true);

        void Remove(string name);
    }

    public static class ContextPropertiesExtensions
    {
        public static T Get<T>(this IContextProperties properties, string name, T defaultValue = default)
            => properties.Current.TryGetValue(name, out var value) && value is T typed ? typed : defaultValue;
    }

    internal class ContextProperties : IContextProperties
    {
        private static readonly IReadOnlyDictionary<string, object> Empty = new Dictionary<string, object>();
        private readonly AsyncLocal<IReadOnlyDictionary<string, object>> container = new AsyncLocal<IReadOnlyDictionary<string, object>>();

        public IReadOnlyDictionary<string, object> Current => container.Value ?? Empty;

        // Each change makes a new dictionary, so a value set in an inner flow never leaks back to the outer one.
        public bool Set(string name, object value, bool allowOverwrite = true)
        {
            var current = Current;
            if (!allowOverwrite && current.ContainsKey(name))
                return false;
            var copy = new Dictionary<string, object>();
            foreach (var pair in current)
                copy[pair.Key] = pair.Value;
            copy[name] = value;
            container.Value = copy;
            return true;
        }

        public void Remove(string name)
        {
            var current = Current;
            if (!current.ContainsKey(name))
                return;
            var copy = new Dictionary<string, object>();
            foreach (var pair in current)
                if (pair.Key != name)
                    copy[pair.Key] = pair.Value;
            container.Value = copy;
        }
    }
}
