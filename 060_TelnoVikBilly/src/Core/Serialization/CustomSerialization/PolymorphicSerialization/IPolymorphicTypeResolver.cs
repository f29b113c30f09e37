/*
 * Contract for polymorphic serialization: given a base type, it finds the concrete type from the
 * value of a discriminator property. The caller supplies that value through a callback that
 * receives the property's PropertyInfo.
 */
using System;
using System.Reflection;

using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization.CustomSerialization.PolymorphicSerialization
{
    internal interface IPolymorphicTypeResolver
    {
        [NotNull]
        Type DiscriminatorAttribute { get; }

        [NotNull]
        Type GetRealObjectType([NotNull] Type serializationObjectBaseType, [NotNull] Func<PropertyInfo, string> getDiscriminatorValue);

        [NotNull]
        DiscriminatorInfo GetDiscriminatorInfo([NotNull] Type serializationObjectBaseType, [NotNull] Func<PropertyInfo, string> getDiscriminatorValue);

        [NotNull]
        PropertyInfo GetDiscriminatorPropertyInfo([NotNull] Type discriminatorOwnerType);

        /// <summary>
        /// Unlike GetRealObjectType, whose result is marked NotNull, this one may return null when
        /// no concrete type is found.
        /// </summary>
        [CanBeNull]
        Type GetUnsafeRealObjectType([NotNull] Type serializationObjectBaseType, [NotNull] Func<PropertyInfo, string> getDiscriminatorValue);
    }
}
