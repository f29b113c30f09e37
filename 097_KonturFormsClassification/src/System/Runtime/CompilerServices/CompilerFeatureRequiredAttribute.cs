// ReSharper disable CheckNamespace
// ReSharper disable once RedundantUsingDirective
using System;

namespace System.Runtime.CompilerServices
{
    internal class CompilerFeatureRequiredAttribute : Attribute
    {
        // This is needed by the compiler to mark certain language features as requiring special compiler support
        public CompilerFeatureRequiredAttribute(string name)
        {
        }
    }

    /// <summary>
    /// Declared so the compiler can emit the "required" member marker on a target framework that
    /// does not ship this attribute.
    /// </summary>
    internal class RequiredMemberAttribute : Attribute
    {
    }
}
