using System;

namespace TelnoVik.Billy.Core.Serialization.CustomSerialization
{
    /// <summary>
    /// Marks the property whose value names the concrete type. Serialize false: the value belongs to
    /// the type and is not written as data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DiscriminatorAttribute : Attribute
    {
        public DiscriminatorAttribute(bool serialize = true)
        {
            Serialize = serialize;
        }

        public bool Serialize { get; }
    }
}
