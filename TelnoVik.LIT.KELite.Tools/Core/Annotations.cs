// TelnoVik.LIT.Core.Annotations: the program's own copy of the code-analysis attributes (markers only, read by tools).
using System;

namespace TelnoVik.LIT.Core.Annotations
{
    [AttributeUsage(AttributeTargets.All)] public sealed class NotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class CanBeNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class ItemNotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class ItemCanBeNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class PureAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class UsedImplicitlyAttribute : Attribute { }
}

namespace TelnoVik.LIT
{
    // The same marks in the program's root namespace: code under TelnoVik.LIT.* uses them without a using.
    [AttributeUsage(AttributeTargets.All)] public sealed class NotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class CanBeNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class ItemNotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class ItemCanBeNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class PureAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class UsedImplicitlyAttribute : Attribute { }
}
