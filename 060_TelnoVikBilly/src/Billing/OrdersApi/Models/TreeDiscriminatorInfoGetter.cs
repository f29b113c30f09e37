/*
 * Resolves, through reflection, the concrete type that a polymorphic base type should be read as,
 * using the one property of that base type that carries TreeDiscriminatorAttribute. The caller
 * passes a function that reads the discriminator value for that property from the incoming data.
 * The value is split on ':' and each segment is tried in order against the label of every
 * candidate type, and the first segment with a match decides the type. Candidates are the types
 * from GetDerivedType, plus the base type itself when it is concrete. The discriminator property
 * for each type and the type resolved for each (base type, value) pair are kept in static
 * concurrent dictionaries shared by all instances.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

using TelnoVik.Billy.Core.Serialization.CustomSerialization;
using TelnoVik.Billy.Core.Serialization.CustomSerialization.PolymorphicSerialization;
using TelnoVik.Billy.Core.Serialization.Extensions;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public class TreeDiscriminatorInfoGetter
{
    public Type DiscriminatorAttribute => typeof(TreeDiscriminatorAttribute);

    /// <summary>
    /// Throwing form of resolution: a null result becomes a SerializationException that names the
    /// base type and the discriminator value that was read.
    /// </summary>
    public Type GetRealObjectType(Type serializationObjectBaseType, Func<PropertyInfo, string> getDiscriminatorValue)
    {
        var type = GetRealObjectType(serializationObjectBaseType, getDiscriminatorValue, out _, out var discriminatorValue);
        if (type != null)
            return type;

        throw new SerializationException($"Не смогли определить тип для дискриминатора: {serializationObjectBaseType.Name} - ({discriminatorValue})");
    }

    /// <summary>
    /// Same resolution as above, but returns null instead of throwing when no candidate matches the
    /// value.
    /// </summary>
    public Type GetUnsafeRealObjectType(Type serializationObjectBaseType, Func<PropertyInfo, string> getDiscriminatorValue) =>
        GetRealObjectType(serializationObjectBaseType, getDiscriminatorValue, out _, out _);

    /// <summary>
    /// Runs the full resolution only for its out values and discards the resolved type, so errors
    /// about a missing or duplicate discriminator property still surface here.
    /// </summary>
    public DiscriminatorInfo GetDiscriminatorInfo(Type serializationObjectBaseType, Func<PropertyInfo, string> getDiscriminatorValue)
    {
        GetRealObjectType(serializationObjectBaseType, getDiscriminatorValue, out var discriminatorPropertyInfo, out var discriminatorValue);
        return new DiscriminatorInfo
        {
            DiscriminatorType = discriminatorPropertyInfo.PropertyType,
            DiscriminatorValue = discriminatorValue
        };
    }

    /// <summary>
    /// If no property or more than one carries the attribute, the factory throws. GetOrAdd stores
    /// nothing when its factory throws, so every later call for that type throws again.
    /// </summary>
    public PropertyInfo GetDiscriminatorPropertyInfo(Type discriminatorOwnerType) =>
        DiscriminatorProperties.GetOrAdd(discriminatorOwnerType, t => t.GetProperties().SingleOrDefault(x => x.FindAttribute<TreeDiscriminatorAttribute>() != null)
                                                                     ?? throw new SerializationException("Не смогли найти свойство с аттрибутом TreeDiscriminatorAttribute у типа " + discriminatorOwnerType.FullName));

    private Type GetRealObjectType(Type serializationObjectBaseType, Func<PropertyInfo, string> getDiscriminatorValue, out PropertyInfo discriminatorPropertyInfo, out string discriminatorValue)
    {
        // The value reader is called on every request before the cache lookup, so only the type
        // search is cached, not the reading of the value.
        discriminatorPropertyInfo = GetDiscriminatorPropertyInfo(serializationObjectBaseType);
        discriminatorValue = getDiscriminatorValue(discriminatorPropertyInfo);

        // The key holds the raw value, so "A:B" and "A" are cached apart even when they resolve to
        // the same type. A null result is cached as well and is not searched again.
        return RealTypeByBaseType.GetOrAdd((serializationObjectBaseType, discriminatorValue), x => GetRealType(x.serializationObjectBaseType, x.discriminatorValue));
    }

    private Type GetRealType(Type baseType, string discriminatorValue)
    {
        var discriminatorPropertyInfo = GetDiscriminatorPropertyInfo(baseType);

        var derivedTypes = baseType.GetDerivedType();
        // A concrete base type can be the target itself, so it joins the candidates. An abstract
        // type or an interface cannot be created, so it is left out.
        if (baseType is {IsAbstract: false, IsInterface: false})
            derivedTypes = derivedTypes.Concat(new[] {baseType}).ToArray();

        // Example: "CartNotFound:NotFound:OrdersApiBaseError" tries "CartNotFound", then
        // "NotFound", then "OrdersApiBaseError". A value whose first label matches no candidate
        // therefore falls back to the first later label that does.
        var types = discriminatorValue.Split(':');
        foreach (var typeLabel in types)
        {
            // Each candidate is created once for every segment tried. If two candidates share a
            // label, SingleOrDefault throws.
            var type = derivedTypes.SingleOrDefault(x => GetDiscriminatorValue(x, discriminatorPropertyInfo).Equals(typeLabel));
            if (type != null)
                return type;
        }

        return null;
    }

    /// <summary>
    /// Reads a type's own label by creating an instance through Creator and calling the property
    /// getter. Only the part before the first ':' counts, so "NotFound:OrdersApiBaseError" gives
    /// "NotFound".
    /// </summary>
    private static string GetDiscriminatorValue(Type type, PropertyInfo discriminatorProp)
    {
        var instance = Creator.Create(type);
        var discriminatorValue = discriminatorProp.GetMethod.Invoke(instance, Array.Empty<object>());
        if (discriminatorValue is string discriminatorString)
            return discriminatorString.Split(':')[0];

        // A null value or any value that is not a string ends up here.
        throw new SerializationException("Для построения дерева десериализации поддерживаются только строка в качестве дискриминатора");
    }

    /// <summary>
    /// Static so that the cache survives the new getter instance that the converter creates on
    /// every read.
    /// </summary>
    protected static readonly ConcurrentDictionary<Type, PropertyInfo> DiscriminatorProperties = new();
    protected static readonly ConcurrentDictionary<(Type serializationObjectBaseType, string discriminatorValue), Type> RealTypeByBaseType = new();
}
