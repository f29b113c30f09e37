/*
 * Describes a domain's room defaults: moderator type, anonymous access time, lobby, PIN, SIP,
 * media input policies, chat channels, speaker info, soundpad and masking. RoomTemplatesMap
 * persists it. The Id is filled by that map's generator.
 */
using System;

using Backyard.Data;

using JetBrains.Annotations;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain.Masking;

namespace TelnoVik.Talk.Rooms.Entities;

public class RoomTemplate : IHasPrimaryKey<string>
{
    [UsedImplicitly]
    public string Id { get; private set; } = null!;

    public string DomainId { get; init; }

    /// <summary>
    /// Properties with set, like this one, can change after construction, while the init-only ones
    /// are fixed once the object is built.
    /// </summary>
    public RoomModeratorType DefaultRoomModeratorType { get; set; }

    public TimeSpan AnonymousAccessTime { get; init; }

    public bool EnableLobby { get; init; }

    public bool PinEnabled { get; init; }

    public bool SipEnabled { get; set; }

    public InputPolicy AudioPolicy { get; init; }

    public InputPolicy VideoPolicy { get; init; }

    public InputPolicy ScreenSharePolicy { get; init; }

    public bool ChatChannelsEnabled { get; set; }

    public bool ShowSpeakerInfo { get; set; }

    public bool SoundpadEnabled { get; set; }
    public MaskingSettings MaskingSettings { get; set; }
}
