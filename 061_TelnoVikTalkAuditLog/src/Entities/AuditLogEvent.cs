/*
 * Defines one audit record and the string keys used in its Data dictionary. Most
 * DataEventProperties keys are produced by nameof, so each key's text equals its constant's name
 * and changes if the constant is renamed. AuditLogEvent keeps the actor, product, event type,
 * timestamp, IP, device, domain and session as top-level properties. Event-specific values go into
 * Data under those keys.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.AuditLog.Entities
{
    public static class DataEventProperties
    {
        public const string SessionId = nameof(SessionId);
        public const string IsOperationSuccess = nameof(IsOperationSuccess);

        public const string From = nameof(From);
        public const string To = nameof(To);
        public const string RoomName = nameof(RoomName);

        public const string ContentType = nameof(ContentType);

        public const string ModifyUserKey = nameof(ModifyUserKey);

        public const string UserKey = nameof(UserKey);

        public const string AddRoleIds = nameof(AddRoleIds);
        public const string RemoveRoleIds = nameof(RemoveRoleIds);

        public const string RoleId = nameof(RoleId);
        public const string PermissionIds = nameof(PermissionIds);
        public const string ErrorMessage = nameof(ErrorMessage);

        public const string ChangedProperties = nameof(ChangedProperties);

        public const string FeatureType = nameof(FeatureType);

        public const string IpRegion = nameof(IpRegion);

        public const string DomainApplicationKey = nameof(DomainApplicationKey);

        public const string Disabled = nameof(Disabled);

        public const string Email = nameof(Email);

        public const string AddUserKeys = nameof(AddUserKeys);
        public const string RemoveUserKeys = nameof(RemoveUserKeys);

        /// <summary>
        /// These two keys are literals with a plural "s", so the stored text differs from the
        /// constant names. Renaming these constants leaves the key text unchanged.
        /// </summary>
        public const string AddAllowedEmail = "AddAllowedEmails";
        public const string RemoveAllowedEmail = "RemoveAllowedEmails";

        public const string AddVirtualBackgroundFileIds = nameof(AddVirtualBackgroundFileIds);
        public const string RemoveVirtualBackgroundFileIds = nameof(RemoveVirtualBackgroundFileIds);

        public const string BroadcastingHostName = nameof(BroadcastingHostName);

        public const string ServerClusterName = nameof(ServerClusterName);

        public const string ApiMethod = nameof(ApiMethod);
        public const string ApiUrl = nameof(ApiUrl);

        public const string InviteType = nameof(InviteType);

        public const string TargetActorType = nameof(TargetActorType);

        public const string PersonalAccessTokenId = nameof(PersonalAccessTokenId);
        public const string PersonalAccessTokenName = nameof(PersonalAccessTokenName);
    }

    public class AuditLogEvent
    {
        public string ActorId { get; set; }
        public string ActorType { get; set; }

        public string Product { get; set; }

        public string EventType { get; set; }
        /// <summary>
        /// DateTime keeps its Kind as given, and nothing here forces it to UTC.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Values are typed object, so the type stored under each key is set by whoever fills the
        /// dictionary, not by this class.
        /// </summary>
        public Dictionary<string, object> Data { get; set; }

        public string ActorIp { get; set; }
        public string DeviceId { get; set; }
        public string DomainId { get; set; }
        /// <summary>
        /// DataEventProperties also has a SessionId key, so a session id can appear both here and
        /// inside Data.
        /// </summary>
        public string SessionId { get; set; }
    }
}
