using System;

namespace Core.Json
{
    /// <summary>
    /// Base of the JSON schema attributes; Id names the schema element.
    /// </summary>
    internal abstract class JsonAttributeBase : Attribute
    {
        protected JsonAttributeBase()
        {
        }

        protected JsonAttributeBase(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    /// <summary>
    /// The JSON name of a member (Portal.Common.JsonSerializer writes and reads the member under it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class JsonNameAttribute : JsonAttributeBase
    {
        public JsonNameAttribute(string name) : base(name)
        {
        }

        public string Name => Id;
    }
}
