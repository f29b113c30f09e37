using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Talk.Platform.EventBus.Api.Client.Extensions
{
    /// <summary>
    /// Extensions for working with enum
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Get the value of EnumMember attribute
        /// </summary>
        /// <typeparam name="T">An enum type</typeparam>
        /// <param name="value">A value of enum member</param>
        /// <returns>A string representation of the enum member</returns>
        public static string ToEnumMemberValue<T>(this T value) where T : Enum 
        {
            // Falls back to the enum member name when there is no EnumMember attribute or no Value
            // is set, so an unannotated member is sent as its C# name, e.g. PresenceStatus rather
            // than presenceStatus. Flag combinations or undefined values have no matching member
            // and also fall back to ToString().
            return typeof(T)
                .GetMember(value.ToString())
                .FirstOrDefault()?
                .GetCustomAttribute<EnumMemberAttribute>()?
                .Value ?? value.ToString();
        }
    }
}
