/*
 * Record holding a chat channel's enabled flag, true by default, and its allowed users.
 */
namespace TelnoVik.Talk.Rooms.Entities;

public record ChatChannelSettingsParam(bool Enabled = true, ChatChannelUserRefParam[] AllowedUsers = null!);
