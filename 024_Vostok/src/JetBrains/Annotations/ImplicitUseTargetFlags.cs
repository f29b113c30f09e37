namespace JetBrains.Annotations;

/// <summary>
/// Specify what is considered to be used implicitly when marked with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>.
/// </summary>
[Flags]
internal enum ImplicitUseTargetFlags
{
    /// <summary>
    /// Default marks only the entity itself (1). WithMembers is Itself|Members, so 1|2 = 3.
    /// </summary>
    Default = Itself,

    /// <summary>
    /// The marked entity itself is considered used.
    /// </summary>
    Itself = 1,

    /// <summary>
    /// Members of the type marked with the attribute are considered used.
    /// </summary>
    Members = 2,

    /// <summary>
    /// The marked entity and its members are considered used.
    /// </summary>
    WithMembers = Itself | Members
}
