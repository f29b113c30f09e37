namespace Kontur.Forms.PropertiesCollector.Common
{
    /// <summary>
    /// A collected property of a document: its key, value and optional description.
    /// </summary>
    public interface IProperty
    {
        string Key { get; }
        string Value { get; }
        string Description { get; }
    }

    public class Property : IProperty
    {
        public Property(string key, string value)
            : this(key, value, null)
        {
        }

        public Property(string key, string value, string description)
        {
            Key = key;
            Value = value;
            Description = description;
        }

        public string Key { get; }
        public string Value { get; }
        public string Description { get; }

        public override string ToString() => Key + "=" + Value;
    }

    /// <summary>
    /// An attribute of the element being read.
    /// </summary>
    public interface IAttribute
    {
        string Name { get; }
        string Value { get; }
    }

    public class Attribute : IAttribute
    {
        public Attribute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }
}
