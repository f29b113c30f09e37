/*
 * Resolves which concrete type to use for a polymorphic base type by looking at a discriminator
 * property. The caller supplies a function that returns the discriminator's string value for a
 * given PropertyInfo.
 */
using System;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization.CustomSerialization.PolymorphicSerialization
{
    internal interface IPolymorphicResolver
    {
        [NotNull]
        Type DiscriminatorAttribute { get; }

        [NotNull]
        Type GetRealObjectType([NotNull] Type serializationObjectBaseType, [NotNull] Func<System.Reflection.PropertyInfo, string> getDiscriminatorValue);

        [NotNull]
        DiscriminatorInfo GetDiscriminatorInfo([NotNull] Type serializationObjectBaseType, [NotNull] Func<System.Reflection.PropertyInfo, string> getDiscriminatorValue);

        [NotNull]
        System.Reflection.PropertyInfo GetDiscriminatorPropertyInfo([NotNull] Type discriminatorOwnerType);

        /// <summary>
        /// Unlike GetRealObjectType, which is annotated NotNull, this variant may return null.
        /// </summary>
        [CanBeNull]
        Type GetUnsafeRealObjectType([NotNull] Type serializationObjectBaseType, [NotNull] Func<System.Reflection.PropertyInfo, string> getDiscriminatorValue);
    }
}
