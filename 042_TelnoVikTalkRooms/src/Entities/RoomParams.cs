/*
 * Carries optional room parameters as a mutable record. Every property except IsStream is
 * nullable, so an unset value stays distinct from an explicit false or an empty value.
 * UsedImplicitly tells JetBrains analysis that the setters are used without visible callers.
 */
using JetBrains.Annotations;
using TelnoVik.Talk.Rooms.Entities.ChatChannels;

namespace TelnoVik.Talk.Rooms.Entities;

public record RoomParams
{
    [UsedImplicitly]
    public string? Title { get; set; }

    [UsedImplicitly]
    public string? Description { get; set; }

    /// <summary>
    /// Record equality compares array properties by reference, so two RoomParams holding equal but
    /// separate ModeratorKeys or AnonymousModeratorIds arrays are not equal.
    /// </summary>
    [UsedImplicitly]
    public string[]? ModeratorKeys { get; set; }

    [UsedImplicitly]
    public string[]? AnonymousModeratorIds { get; set; }

    [UsedImplicitly]
    public AnonymousAccessParams? AnonymousAccessParams { get; set; }

    [UsedImplicitly]
    public bool? EnableSessionHalls { get; set; }

    [UsedImplicitly]
    public bool? DisableHallsMoves { get; set; }

    [UsedImplicitly]
    public bool? EnableLobby { get; set; }

    [UsedImplicitly]
    public InputPolicy? AudioPolicy { get; set; }

    [UsedImplicitly]
    public InputPolicy? VideoPolicy { get; set; }

    [UsedImplicitly]
    public InputPolicy? ScreenSharePolicy { get; set; }

    [UsedImplicitly]
    public ChatChannelSettingsParam? ChatChannelSettings { get; set; }

    /// <summary>
    /// Unlike the other flags, this is a plain bool, so an omitted value reads as false rather than
    /// null.
    /// </summary>
    [UsedImplicitly]
    public bool IsStream { get; set; }

    [UsedImplicitly]
    public bool? ShowSpeakerInfo { get; set; }

    [UsedImplicitly]
    public bool? SoundpadEnabled { get; set; }

    [UsedImplicitly]
    public bool? DisableVirtualBackgrounds { get; set; }

    [UsedImplicitly]
    public TelnoVik.Talk.Platform.Users.Domain.Masking.MaskingSettings? MaskingSettings { get; set; }

    [UsedImplicitly]
    public bool? AutoRunDeepFakeDetection { get; set; }
}
