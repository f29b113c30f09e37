/*
 * Holds a title, a link target type and a target key that say what a notification refers to.
 */
using TelnoVik.Talk.Notes.Enums;

namespace TelnoVik.Talk.Notes.Notification;

public record NotificationParameters(
    string? Title,
    NoteLinkTargetType TargetType,
    string? TargetKey);
