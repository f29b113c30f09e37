// TelnoVik.LIT and TelnoVik.LIT.Core.Annotations: the program's own code-analysis marks (markers only, read by tools).
// Code under TelnoVik.LIT.* finds the root-namespace ones without a using.
using System;

namespace TelnoVik.LIT
{
    [AttributeUsage(AttributeTargets.All)] public sealed class NotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class CanBeNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class ItemNotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class ItemCanBeNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class PureAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class UsedImplicitlyAttribute : Attribute { }
}

namespace TelnoVik.LIT.Core.Annotations
{
    [AttributeUsage(AttributeTargets.All)] public sealed class NotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class CanBeNullAttribute : Attribute { }
}
