/*
 * Lists the kinds of audited actions, from sign-in and user or role changes to infrastructure
 * edits, room presence and access tokens.
 */
namespace TelnoVik.Talk.AuditLog.Services
{
    public enum AuditLogEventType
    {
        /// <summary>
        /// Numbering starts at 1 and each later member adds one, so Logout is 2 and
        /// RevokePersonalAccessToken is 40. The default value 0 matches no member, and inserting a
        /// member mid-list shifts every later value.
        /// </summary>
        Login = 1,
        Logout,
        UserRoleChanged,
        CreateApplication,
        UpdateApplication,
        RemoveApplication,
        RefreshApplicationToken,
        RecreateApplicationToken,
        GetDomainStatisticsReport,
        GetRoomStatisticsReport,
        AddRole,
        UpdateRole,
        RemoveRole,
        AddUser,
        UpdateUser,
        RemoveUser,
        SelfRemoveUser,
        UnlockSelfRemovedUser,
        UpdateDomain,
        RemoveDomain,
        RestoreDomain,
        UpdateFeature,
        AddIpRange,
        UpdateIpRange,
        RemoveIpRange,
        AddBroadcastingHost,
        UpdateBroadcastingHost,
        RemoveBroadcastingHost,
        AddServerCluster,
        UpdateServerCluster,
        RemoveServerCluster,
        SetRecorderVersion,
        RollbackRecorderVersion,
        ApiMethodCall,
        UserConnectedToRoom,
        UserDisconnectedFromRoom,
        CreateMeeting,
        PersonalDataPolicyAcceptance,
        CreatePersonalAccessToken,
        RevokePersonalAccessToken
    }
}
