/*
 * Reflection helpers that find attributes on types, members, enum values and struct constants,
 * plus exception types for missing or repeated attributes. The Find methods return null or an
 * empty array when nothing matches. The Read and Get methods throw AttributeNotFoundException
 * instead. The enum and struct paths first locate the field that stands for a value, then read
 * attributes from that field.
 */
using System;
using System.Linq;
using System.Reflection;

using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization.Extensions
{
    internal static class AttributeExtensions
    {
        public static TResult FindAttribute<TResult>(this ICustomAttributeProvider provider, bool withInherit = true)
            where TResult : Attribute
        {
            // With withInherit true, attributes inherited from base members are included; when
            // several match, the first one the runtime returns is taken.
            return provider.GetCustomAttributes(typeof(TResult), withInherit).Cast<TResult>().FirstOrDefault();
        }

        public static TResult[] FindAttributes<TResult>(this ICustomAttributeProvider provider, bool withInherit = true)
            where TResult : Attribute
        {
            return provider.GetCustomAttributes(typeof(TResult), withInherit).Cast<TResult>().ToArray();
        }

        public static TAttribute FindAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
        {
            // The value must be a named member: ToString of a combined or undefined value names no
            // member, so GetMember returns an empty array and indexing [0] throws.
            return value.GetType().GetMember(value.ToString())[0].FindAttribute<TAttribute>();
        }

        [NotNull]
        public static TResult ReadAttribute<TResult>(this ICustomAttributeProvider provider) where TResult : Attribute
        {
            var attribute = provider.FindAttribute<TResult>();
            if(attribute == null)
                throw new AttributeNotFoundException(typeof(TResult), provider.GetType());
            return attribute;
        }

        public static TAttribute ReadAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
        {
            var attribute = value.FindAttribute<TAttribute>();
            if(attribute == null)
                throw new AttributeNotFoundException(typeof(TAttribute), value.GetType());
            return attribute;
        }

        public static TAttr GetAttribute<TStruct, TAttr>(this TStruct structValue)
            where TStruct : struct
            where TAttr : Attribute
        {
            var attributes = structValue.GetAllAttributes<TStruct, TAttr>();
            // More than one TAttr on the matched field is reported as ambiguous.
            if(attributes.Length > 1)
                throw new AmbiguousAttributeException(typeof(TAttr));

            return attributes.Length == 1 ? attributes[0] : throw new AttributeNotFoundException(typeof(TAttr), typeof(TStruct));
        }

        public static TAttr[] GetAllAttributes<TStruct, TAttr>(this TStruct structValue)
            where TStruct : struct
            where TAttr : Attribute
        {
            var fields = typeof(TStruct).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField);
            foreach(var field in fields)
            {
                // Compares each public static field's boxed value with the boxed argument; for an
                // enum every member is such a field, so aliases sharing a value resolve to
                // whichever field GetFields returns first.
                if(field.GetValue(null).Equals(structValue))
                {
                    return (TAttr[])field.GetCustomAttributes(typeof(TAttr), false);
                }
            }
            return new TAttr[0];
        }

        public static bool HasAttribute<TAttribute>(this Type type) 
            where TAttribute : Attribute
        {
            // Also counts the type when only one of its public methods carries the attribute.
            return type.FindAttribute<TAttribute>() != null ||
                   type.GetMethods().Any(m => m.FindAttribute<TAttribute>() != null);
        }
    }

    internal class AmbiguousAttributeException : Exception
    {
        public AmbiguousAttributeException(Type attrType)
            : base("Ambiguous attributes of type " + attrType.FullName + " found.")
        {
        }
    }

    internal class AttributeNotFoundException : Exception
    {
        public AttributeNotFoundException(Type attrType, Type checkedType)
            : base(string.Format("Attribute of type {0} not found for type {1}.", attrType.FullName, checkedType.FullName))
        {
        }
    }
}
