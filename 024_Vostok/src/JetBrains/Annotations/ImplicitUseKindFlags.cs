namespace JetBrains.Annotations;

/// <summary>
/// Specify which member is implicitly used.
/// </summary>
/// <remarks>https://www.jetbrains.com/help/resharper/Reference__Code_Annotation_Attributes.html</remarks>
[Flags]
internal enum ImplicitUseKindFlags
{
    /// <summary>
    /// Default is 1|2|4 = 7. Flags are powers of two so they can be combined.
    /// InstantiatedNoFixedConstructorSignature (8) is not part of Default.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    /// <summary>
    /// <c>using</c>, read access to the field, read access to the property.
    /// </summary>
    Access = 1,

    /// <summary>
    /// field assignment, property assignment.
    /// </summary>
    Assign = 2,

    /// <summary>
    /// Instantiated with only the accessible constructor(s).
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 4,

    /// <summary>
    /// Implicitly instantiated with any constructor signature.
    /// </summary>
    InstantiatedNoFixedConstructorSignature = 8
}
