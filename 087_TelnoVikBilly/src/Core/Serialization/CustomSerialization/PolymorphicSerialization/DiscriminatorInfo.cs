using System;

namespace TelnoVik.Billy.Core.Serialization.CustomSerialization.PolymorphicSerialization
{
    /// <summary>
    /// What a polymorphic resolver found: the type of the discriminator property and the value read
    /// from it.
    /// </summary>
    public class DiscriminatorInfo
    {
        public Type DiscriminatorType { get; set; }

        public string DiscriminatorValue { get; set; }
    }
}
