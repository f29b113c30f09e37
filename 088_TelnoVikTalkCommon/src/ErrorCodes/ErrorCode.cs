/*
 * Defines error codes as instances made from strings by implicit conversion, grouped in nested
 * static classes, and turns them back into strings implicitly or through ToString. Every
 * construction registers its string in one static set and throws ArgumentException if the string
 * is already there. So each value may exist only once across all groups. A nested class's fields
 * are created when that class is first used, so a duplicate shows up then, wrapped in
 * TypeInitializationException, not at startup.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.Common.ErrorCodes;

public class ErrorCode
{
    private readonly string _errorCode;
    /// <summary>
    /// Registry of every code string constructed so far in the process; entries are never removed.
    /// </summary>
    private static readonly HashSet<string> ErrorCodes = new();

    /// <summary>
    /// If Add fails, the set is unchanged and the constructor throws before any field is assigned.
    /// </summary>
    private ErrorCode(string errorCode)
    {
        if (!ErrorCodes.Add(errorCode))
        {
            throw new ArgumentException($"Дублирование кода ошибки '{errorCode}'", nameof(errorCode));
        }

        _errorCode = errorCode;
    }

    /// <summary>
    /// Each conversion builds and registers a new instance, so converting a string that a field
    /// already holds throws instead of returning that field.
    /// </summary>
    public static implicit operator ErrorCode(string errorCode) => new(errorCode);

    /// <summary>
    /// Gives back the registered string, so a code can be passed wherever a string is expected.
    /// </summary>
    public static implicit operator string(ErrorCode errorCode) => errorCode.ToString();

    public override string ToString() => _errorCode;

    /// <summary>
    /// Calendar values have no prefix, so none of them may repeat a code from any other group.
    /// </summary>
    public static class Calendars
    {
        public static readonly ErrorCode Readonly = "Readonly";

        public static readonly ErrorCode ServiceNotFound = "ServiceNotFound";

        public static readonly ErrorCode EventNotFound = "EventNotFound";

        public static readonly ErrorCode AttendeeNotFound = "AttendeeNotFound";

        public static readonly ErrorCode ModifyEventError = "ModifyEventError";

        public static readonly ErrorCode ImpersonateError = "ImpersonateError";

        /// <summary>
        /// The string differs from the field name: callers receive "ServicePreconditionError".
        /// </summary>
        public static readonly ErrorCode PreconditionError = "ServicePreconditionError";

        public static readonly ErrorCode CommunicationError = "CommunicationError";

        public static readonly ErrorCode AccessForbidden = "AccessForbidden";

        public static readonly ErrorCode LoadExternalCalendarError = "LoadExternalCalendarError";

        public static readonly ErrorCode CommonError = "CommonError";

        public static readonly ErrorCode ControlledViaExternalSystemError = "ControlledViaExternalSystemError";
    }

    public static class Chat
    {
        public static readonly ErrorCode ArchiveDisabled = "ArchiveDisabled";
    }

    public static class ClientsTelemetry
    {
        public static readonly ErrorCode InvalidPageToken = "InvalidPageToken";
    }

    /// <summary>
    /// Codes shared across features; because strings are global, no feature group can define its
    /// own "EntityNotFound" or "ValidationError".
    /// </summary>
    public static class Common
    {
        public static readonly ErrorCode EntityNotFound = "EntityNotFound";

        public static readonly ErrorCode UserNotFound = "UserNotFound";

        public static readonly ErrorCode UserTypeNotSupported = "UserTypeNotSupported";

        public static readonly ErrorCode FeatureNotSupported = "FeatureNotSupported";

        public static readonly ErrorCode FeatureDisabled = "FeatureDisabled";

        public static readonly ErrorCode UserIsNotModeratorOfTheRoom = "UserIsNotModeratorOfTheRoom";

        public static readonly ErrorCode AccessNotAllowed = "AccessNotAllowed";

        public static readonly ErrorCode ValidationError = "ValidationError";

        public static readonly ErrorCode FetchingCriteriaError = "FetchingCriteriaError";
    }

    public static class Domains
    {
        public static readonly ErrorCode DuplicateDomainAddress = "DuplicateDomainAddress";

        public static readonly ErrorCode DuplicateFriendlyName = "DuplicateFriendlyName";

        public static readonly ErrorCode DomainNotFound = "DomainNotFound";

        public static readonly ErrorCode DomainDeleted = "DomainDeleted";
    }

    /// <summary>
    /// Federations mixes value styles: AcceptOnlyAccess is stored as "FederationsAcceptOnlyAccess",
    /// while the others carry no prefix.
    /// </summary>
    public static class Federations
    {
        public static readonly ErrorCode AcceptOnlyAccess = "FederationsAcceptOnlyAccess";

        public static readonly ErrorCode CreationError = "CreationError";

        public static readonly ErrorCode InvalidStatusError = "InvalidStatusError";

        public static readonly ErrorCode InvalidAddress = "InvalidAddress";

        public static readonly ErrorCode FederationError = "FederationError";

        public static readonly ErrorCode FederationHostNotExists = "FederationHostNotExists";

        public static readonly ErrorCode FederationDomainNotSupportFeature = "FederationDomainNotSupportFeature";

        public static readonly ErrorCode FederationApiForbidden = "FederationApiForbidden";
    }

    /// <summary>
    /// Generic Kiosk values such as "UpdateFailed" and "UserAlreadyExists" take those strings for
    /// the whole program.
    /// </summary>
    public static class Kiosks
    {
        public static readonly ErrorCode KioskForbidden = "KioskForbidden";

        public static readonly ErrorCode WrongTariff = "WrongTariff";

        public static readonly ErrorCode DaemonNotActivated = "DaemonNotActivated";

        public static readonly ErrorCode DaemonNotFound = "DaemonNotFound";

        public static readonly ErrorCode DaemonAlreadyExists = "DaemonAlreadyExists";

        public static readonly ErrorCode DaemonDisabled = "DaemonDisabled";

        public static readonly ErrorCode DaemonAlreadyActivated = "DaemonAlreadyActivated";

        public static readonly ErrorCode DaemonInConference = "DaemonInConference";

        public static readonly ErrorCode ChangeStatus = "ChangeStatus";

        public static readonly ErrorCode UpdateFailed = "UpdateFailed";

        public static readonly ErrorCode UserAlreadyExists = "UserAlreadyExists";

        public static readonly ErrorCode MassUpdate = "MassUpdate";

        public static readonly ErrorCode GroupMove = "GroupMove";

        public static readonly ErrorCode ControlType = "ControlType";

        public static readonly ErrorCode ControlsNotExist = "ControlsNotExist";

        /// <summary>
        /// These three codes share a stem, but each still needs its own distinct string.
        /// </summary>
        public static readonly ErrorCode NotificationUnit = "NotificationUnit";
        public static readonly ErrorCode NotificationUnitsEmpty = "NotificationUnitsEmpty";
        public static readonly ErrorCode NotificationUnitsHasEmptyElements = "NotificationUnitsHasEmptyElements";

        public static readonly ErrorCode GadgetNotFound = "GadgetNotFound";

        public static readonly ErrorCode GadgetUnknownType = "GadgetUnknownType";

        public static readonly ErrorCode GroupNotFound = "GroupNotFound";

        public static readonly ErrorCode GroupCycle = "GroupCycle";

        public static readonly ErrorCode GroupTooDeep = "GroupTooDeep";

        public static readonly ErrorCode WallpapersEmpty = "WallpapersEmpty";

        public static readonly ErrorCode WallpapersCount = "WallpapersCount";

        public static readonly ErrorCode WallpaperNotFound = "WallpaperNotFound";
    }

    /// <summary>
    /// Notes values carry a "Notes" prefix, so the strings differ from the field names.
    /// </summary>
    public static class Notes
    {
        public static readonly ErrorCode InvalidLinkTargetType = "NotesInvalidLinkTargetType";

        public static readonly ErrorCode LinkNotExists = "NotesLinkNotExists";

        public static readonly ErrorCode IsNotOwner = "NotesIsNotOwner";
    }

    public static class Presentations
    {
        public static readonly ErrorCode TooManyPresentationsInRoom = "TooManyPresentationsInRoom";
    }

    /// <summary>
    /// "UploadError" and "ActiveRecordingExists" are unprefixed, so another group adding the same
    /// string would throw when its class is first used.
    /// </summary>
    public static class Recordings
    {
        public static readonly ErrorCode ActiveRecordingExists = "ActiveRecordingExists";

        public static readonly ErrorCode UploadError = "UploadError";
    }

    /// <summary>
    /// Every Whiteboards value starts with "Whiteboards", including the nested Miro exporter code,
    /// whose string spells out its nesting path.
    /// </summary>
    public static class Whiteboards
    {
        public static readonly ErrorCode OwnerDuplicate = "WhiteboardsOwnerDuplicate";

        public static readonly ErrorCode OwnerRoleOverrideDisallow = "WhiteboardsOwnerRoleOverrideDisallow";

        public static readonly ErrorCode MultipleRoleAssign = "WhiteboardsMultipleRoleAssign";

        public static readonly ErrorCode UnsupportedRoles = "WhiteboardsUnsupportedRoles";

        public static readonly ErrorCode ChangeOwnerDisallow = "WhiteboardsChangeOwnerDisallow";

        public static readonly ErrorCode AnyBoardAlreadyOpened = "WhiteboardsAnyBoardAlreadyOpened";

        public static readonly ErrorCode BoardOpenError = "WhiteboardsBoardOpenError";

        public static readonly ErrorCode LimitExceeded = "WhiteboardsLimitExceeded";

        public static readonly ErrorCode RestrictAccess = "WhiteboardsRestrictAccess";

        public static class Miro
        {
            public static class Exporter
            {
                /// <summary>
                /// Using Exporter runs only its own initializer and does not create the outer
                /// Whiteboards fields.
                /// </summary>
                public static readonly ErrorCode EnqueueError = "WhiteboardsMiroExporterEnqueueError";
            }
        }
    }
}
