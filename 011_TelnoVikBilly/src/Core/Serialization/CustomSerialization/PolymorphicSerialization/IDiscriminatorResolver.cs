/*
 * Declares how polymorphic serialization finds a discriminator: the attribute type that marks it,
 * the property that holds it, and the concrete type a base type resolves to. A callback supplies
 * the discriminator value for a given PropertyInfo.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelnoVik.Billy.Core.Serialization.CustomSerialization.PolymorphicSerialization
{
    internal interface IDiscriminatorResolver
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
        /// This member is annotated CanBeNull, unlike GetRealObjectType, so callers must handle a
        /// null result.
        /// </summary>
        [CanBeNull]
        Type GetUnsafeRealObjectType([NotNull] Type serializationObjectBaseType, [NotNull] Func<PropertyInfo, string> getDiscriminatorValue);
    }
}
