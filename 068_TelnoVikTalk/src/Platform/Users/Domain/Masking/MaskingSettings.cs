/*
 * Holds display masking choices. CreateDefault masks neither name nor post and shows additional
 * info, whereas a bare new instance leaves both enums at zero.
 */
namespace TelnoVik.Talk.Platform.Users.Domain.Masking;

public record MaskingSettings
{
    public NameMaskingMode NameMaskingMode { get; init; }

    public PostMaskingMode PostMaskingMode { get; init; }

    public bool ShowAdditionalInfo { get; init; }

    public static MaskingSettings CreateDefault()
    {
        return new MaskingSettings
        {
            NameMaskingMode = NameMaskingMode.None,
            PostMaskingMode = PostMaskingMode.None,
            ShowAdditionalInfo = true
        };
    }
}
