// Stand-in for Vostok.Configuration.Abstractions (not served by any registry): the settings tree
// (named nodes holding a value and/or children), configuration sources and providers.
namespace Vostok.Configuration.Abstractions.SettingsTree
{
    public interface ISettingsNode
    {
        string Name { get; }

        /// <summary>The node's own value; for a node that only lists plain values, the value of its single child.</summary>
        string Value { get; }

        IEnumerable<ISettingsNode> Children { get; }

        /// <summary>The child of that name (compared ignoring case), or null.</summary>
        ISettingsNode this[string name] { get; }
    }

    public class SettingsNode : ISettingsNode
    {
        private readonly List<ISettingsNode> children;
        private readonly string value;

        public SettingsNode(string name, string value = null, IEnumerable<ISettingsNode> children = null)
        {
            Name = name;
            this.value = value;
            this.children = children?.ToList() ?? new List<ISettingsNode>();
        }

        public string Name { get; }

        public string Value => value ?? (children.Count == 1 && children[0].Name == null ? children[0].Value : null);

        public IEnumerable<ISettingsNode> Children => children;

        public ISettingsNode this[string name] => children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

        public override string ToString() => Name + (value != null ? " = " + value : string.Empty) + (children.Count > 0 ? $" ({children.Count} children)" : string.Empty);
    }
}

namespace Vostok.Configuration.Abstractions
{
    using Vostok.Configuration.Abstractions.SettingsTree;

    public interface IConfigurationSource
    {
        /// <summary>The current settings tree of the source (null when it has none).</summary>
        ISettingsNode Get();
    }

    public interface IConfigurationProvider
    {
        /// <summary>Binds the source's current settings to a new <typeparamref name="TSettings"/>.</summary>
        TSettings Get<TSettings>(IConfigurationSource source);
    }
}
