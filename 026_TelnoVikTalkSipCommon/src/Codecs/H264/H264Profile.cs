namespace TelnoVik.Talk.Sip.Common.Codecs.H264;

/// <summary>
/// The profile parsed from profile_idc and the profile-iop constraint flags.
/// </summary>
public enum H264Profile
{
    Baseline,
    /// <summary>
    /// Constrained baseline is the same as Baseline but without FMO,ASO,Redundant slices
    /// </summary>
    ConstrainedBaseline,
    Main,
    /// <summary>
    /// Like main profile, with 8x8 default scaling lists and the addition of two Intra-frame only coding tools
    /// </summary>
    High,
    ConstrainedHigh,
    PredictiveHigh444,
}
