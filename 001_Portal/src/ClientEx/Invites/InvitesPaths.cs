/*
 * Builds relative invite service paths under invites/v1.1. The constants are joined at compile
 * time, and the methods that take an id or name build theirs per call. A Guid is formatted with
 * its default ToString, so GetInvitePath(id) yields invites/v1.1/manage/mails/ followed by the
 * 36-character hyphenated id.
 */
using System;

namespace Portal.ClientEx.Invites
{
    internal static class InvitesPaths
    {
        internal const string ApiVersion = "v1.1";
        private const string ClientPath = "invites/" + ApiVersion;
        
        public static string GetInvitePath(Guid id) => ClientPath + $"/manage/mails/{id}";
        public static string CancelInvitePath(Guid id) => ClientPath + $"/manage/mails/{id}/cancel";
        public static string ResendInvite(Guid id) => ClientPath + $"/manage/invites/{id}/resend"; 
        /// <summary>
        /// Gives the same path as GetInvitePath; InvitesRequestFactory tells them apart by sending
        /// GET for one and PATCH for the other.
        /// </summary>
        public static string PatchInviteContextPath(Guid id) => ClientPath + $"/manage/mails/{id}";
        public static string MarkAsAccepted(Guid id) => ClientPath + $"/manage/mails/{id}/accepted";
        public static string MarkAsProcessed(Guid id) => ClientPath + $"/manage/mails/{id}/process";
        public static string DeleteInvite(Guid id) => ClientPath + $"/manage/invites/{id}";
        /// <summary>
        /// The configuration name is concatenated as given, so a name containing a slash adds path
        /// segments.
        /// </summary>
        public static string ConcreteConfiguration(string name) => ClientPath + "/manage/configurations/" + name;
        public static string PermanentlyDeleteConfiguration(string name)
            => ClientPath + "/manage/configurations/" + name + "/delete-permanently";
        public static string RestoreConfiguration(string name) => ClientPath + "/manage/configurations/" + name + "/restore";
        public static string Configurations = ClientPath + "/manage/configurations";
        
        public const string CreateInviteByEmailPath = ClientPath + "/manage/mails";
        public const string BatchCreateInviteByEmailSync = ClientPath + "/manage/mails/batch/sync";
        public const string CreateInviteByPhonePath = ClientPath + "/manage/phone";
        /// <summary>
        /// Equals CreateInviteByEmailPath; search is sent as GET and creation by email as PUT.
        /// </summary>
        public const string SearchInvitesPath = ClientPath + "/manage/mails";
        
        public const string AcceptInvitePath = ClientPath + "/mails/accept";
        public const string CompleteInvitePath = ClientPath + "/mails/complete";
        public const string DeclineInvitePath = ClientPath + "/mails/decline";

        public const string GetInviteLinksPath = ClientPath + "/manage/invites/invite-links";
    }
}
