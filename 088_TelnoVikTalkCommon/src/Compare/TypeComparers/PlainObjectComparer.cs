/*
 * Compares two objects that are neither primitives nor collections, property by property through
 * reflection, recursing into each value pair. Properties of interfaces that both runtime types
 * implement are compared first through the interface, so differing classes that share an interface
 * still line up. The remaining public instance properties are matched by declaring type and name,
 * and unmatched ones are reported as Deleted or Added. An attribute listed in the options excludes
 * a property whether it sits on the interface member or on its implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.Common.Compare.TypeComparers;

internal class PlainObjectComparer : TypeComparerBase
{
    public override bool CanCompare(Type? typeBefore, Type? typeAfter)
    {
        return IsPlainObject(typeBefore) && IsPlainObject(typeAfter);
    }

    public override Diff? Compare(
        object? before,
        object? after,
        CompareOptions compareOptions,
        Func<object?, object?, CompareOptions, Diff?> objectComparer)
    {
        var excludedAttributes = compareOptions.NonComparablePropertyAttributes;
        // GetType is used rather than the static type, so properties of derived classes are
        // included; both values are non-null because CanCompare rejects null types.
        var selectedBeforeProperties = SelectComparableProperties(before!.GetType(), excludedAttributes);

        // Matching uses declaring type and name, so a property inherited from a shared base class
        // pairs up. Same-named properties of unrelated classes do not: A.X against B.X yields
        // Deleted X and Added X.
        var afterPropertiesMap = new HashSet<PropertyInfo>(
            SelectComparableProperties(after!.GetType(), excludedAttributes), PropertyComparer);

        var propertyDiffs = new List<PropertyDiff>();
        
        // Where two shared interfaces declare properties of the same name, the first one is compared.
        var commonInterfaceProperties = SelectCommonInterfaceProperties(before, after);
        
        foreach (var (propertyName, property) in commonInterfaceProperties)
        {
            // Exclusion is checked on the interface member and on each side's implementing
            // property, so marking any one of them is enough.
            if (excludedAttributes.Any(attributeType => Attribute.IsDefined(property, attributeType))
                || IsExcludedOnImplementation(before.GetType(), property, excludedAttributes)
                || IsExcludedOnImplementation(after.GetType(), property, excludedAttributes))
                continue;
                
            // Reading through the interface PropertyInfo also works for explicit implementations,
            // since the getter dispatches to each object's own implementation.
            var beforePropertyValue = property.GetValue(before);
            var afterPropertyValue = property.GetValue(after);
            var propertyDiff = objectComparer(beforePropertyValue, afterPropertyValue, compareOptions);
            if (propertyDiff != null)
                propertyDiffs.Add(new PropertyDiff(property.Name, propertyDiff));
        }
        
        foreach (var beforeProperty in selectedBeforeProperties)
        {
            // Names already handled through an interface are skipped here and in the added loop,
            // including ones skipped for an attribute, so the class property of the same name
            // never compares them again.
            if (!commonInterfaceProperties.TryGetValue(beforeProperty.Name, out _))
            {
                var beforePropertyValue = beforeProperty.GetValue(before);
            
                // Remove both finds the partner and takes it out, so only properties the before
                // object lacks remain for the added loop.
                if (afterPropertiesMap.Remove(beforeProperty))
                {
                    // Because the declaring type and name are equal, the before PropertyInfo can
                    // read the after object as well.
                    var afterProperty = beforeProperty;
                    var afterPropertyValue = afterProperty.GetValue(after);
                    var propertyDiff = objectComparer(beforePropertyValue, afterPropertyValue, compareOptions);
                    if (propertyDiff != null)
                        propertyDiffs.Add(new PropertyDiff(afterProperty.Name, propertyDiff));
                }
                else
                {
                    var diff = new PropertyDiff(
                        beforeProperty.Name,
                        new ValueDiff(ValueDiffType.Deleted, beforePropertyValue, null));
                    propertyDiffs.Add(diff);
                }
            }
        }

        foreach (var afterProperty in afterPropertiesMap)
        {
            if (!commonInterfaceProperties.TryGetValue(afterProperty.Name, out _))
            {
                var afterPropertyValue = afterProperty.GetValue(after);

                var diff = new PropertyDiff(
                    afterProperty.Name,
                    new ValueDiff(ValueDiffType.Added, null, afterPropertyValue));
                propertyDiffs.Add(diff);
            }
        }

        // Different runtime types always produce an ObjectDiff, even with no property differences,
        // so a type change is never reported as equal.
        return propertyDiffs.Count == 0 && before.GetType() == after.GetType()
                   ? null
                   : new ObjectDiff(before.GetType(), after.GetType(), propertyDiffs);
    }
    
    private Dictionary<string, PropertyInfo> SelectCommonInterfaceProperties(object before, object after)
    {
        var typeFromInterfacesBefore = before.GetType().GetInterfaces();
        var typeFromInterfacesAfter = after.GetType().GetInterfaces();
        
        // DistinctBy keeps the first property per name, in the order GetInterfaces returns, which
        // keeps ToDictionary from throwing on duplicate keys.
        var commonPropertyBeforeInterface = typeFromInterfacesBefore.Intersect(typeFromInterfacesAfter)
                                    .SelectMany(t => t.GetProperties())
                                    .DistinctBy(pi => pi.Name)
                                    .ToDictionary(pi => pi.Name, pi => pi);
        
        return commonPropertyBeforeInterface;
    }

    private static bool IsExcludedOnImplementation(Type type, PropertyInfo interfaceProperty, Type[] excludedAttributes)
    {
        // Both runtime types implement every common interface, so the map exists. The getter's
        // slot in InterfaceMethods gives the implementing method at the same slot in
        // TargetMethods.
        var map = type.GetInterfaceMap(interfaceProperty.DeclaringType!);
        // Index is -1 when the interface property has no getter, and then nothing counts as
        // excluded.
        var index = Array.IndexOf(map.InterfaceMethods, interfaceProperty.GetMethod);
        if (index < 0)
            return false;
        var targetMethod = map.TargetMethods[index];
        // NonPublic is included because explicit implementations are private properties; a
        // property is the implementation when its getter is the target method.
        return type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                   .Where(p => p.GetMethod == targetMethod)
                   .Any(p => excludedAttributes.Any(attributeType => Attribute.IsDefined(p, attributeType)));
    }

    private IReadOnlyList<PropertyInfo> SelectComparableProperties(Type type, Type[] nonComparablePropertyAttributes)
    {
        // GetProperties without flags returns public instance and static properties; the getter
        // check drops the static ones.
        return type.GetProperties()
                   .Where(property => !property.GetMethod!.IsStatic)
                   .Where(property => nonComparablePropertyAttributes.All(attributeType => !Attribute.IsDefined(property, attributeType)))
                   .ToArray();
    }

    private static readonly PropertyInfoEqualityComparer PropertyComparer = new();

    /// <summary>
    /// Equality needs the same declaring type and name; hashing by name alone stays consistent
    /// because equal properties share a name.
    /// </summary>
    private class PropertyInfoEqualityComparer : IEqualityComparer<PropertyInfo>
    {
        public bool Equals(PropertyInfo? x, PropertyInfo? y)
        {
            return x?.DeclaringType == y?.DeclaringType && x?.Name == y?.Name;
        }

        public int GetHashCode(PropertyInfo obj)
        {
            return obj.Name.GetHashCode();
        }
    }
}
