/*
 * Marks a property that the default comparison options skip.
 */
using System;
namespace TelnoVik.Talk.Common.Compare;
[AttributeUsage(AttributeTargets.Property)]
public class NonComparablePropertyAttribute : Attribute
{
}
