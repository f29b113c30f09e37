/*
 * Reads a value out of an attribute on an enum member through reflection, and gives default when
 * nothing matches.
 */
using System;
using System.Linq;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class AttributeExtensions
    {
        public static TResult GetAttributeValue<TAttribute, TResult>(this Enum enumeration, Func<TAttribute, TResult> getFunc)
            where TAttribute : Attribute
        {
            // The field is looked up by the ToString text, so an undefined number such as 5, or a
            // combined flags text, finds no field.
            var memberInfo = enumeration.GetType().GetMember(enumeration.ToString()).FirstOrDefault(member => member.MemberType == System.Reflection.MemberTypes.Field);
            if (memberInfo == null)
                return default;
            var attributeValueObject = memberInfo.GetCustomAttributes(typeof(TAttribute), false).Cast<TAttribute>().SingleOrDefault();
            if (attributeValueObject == null)
                return default;
            return getFunc(attributeValueObject);
        }
    }
}
