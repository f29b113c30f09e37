/*
 * Invite record holding status, type, addressee, timing, audit fields and per-invite settings,
 * with a copy constructor that builds a copy whose requisites and user configuration are separate
 * instances. Status, Type and UserExistence are written to JSON as enum member names through
 * Newtonsoft's StringEnumConverter rather than as numbers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Portal.DataModel.Invites
{
    public class Invite
    {
        public Invite() {}

        /// <summary>
        /// Copies every property from source, which must not be null. InviteRequisites gets a new
        /// dictionary and UserConfiguration goes through its own copy constructor, so editing
        /// either on the copy leaves the source untouched. LinkBehavior is a class assigned by
        /// reference, so both invites share one instance.
        /// </summary>
        public Invite(Invite source)
        {
            Id = source.Id;
            Type = source.Type;
            Status = source.Status;
            CreatedByService = source.CreatedByService;
            CreatedByUser = source.CreatedByUser;
            EditedByService = source.EditedByService;
            EditedByUser = source.EditedByUser;
            UserExistence = source.UserExistence;
            Login = source.Login;
            Phone = source.Phone;
            CreationDate = source.CreationDate;
            ExpirationDate = source.ExpirationDate;
            BackUrl = source.BackUrl;
            EmailInviteType = source.EmailInviteType;
            SsoAuthProviderId = source.SsoAuthProviderId;
            // A null dictionary stays null instead of becoming an empty one.
            InviteRequisites = source.InviteRequisites == null ? null : new Dictionary<string, string>(source.InviteRequisites);
            UserConfiguration = source.UserConfiguration == null ? null : new UserConfiguration(source.UserConfiguration);
            SenderConfigurationName = source.SenderConfigurationName;
            LinkBehavior = source.LinkBehavior;
            // An empty CancelledByService on the source becomes null on the copy, so after copying
            // this field is either null or non-empty.
            CancelledByService = string.IsNullOrEmpty(source.CancelledByService) ? null : source.CancelledByService;
            CancelledByUser = source.CancelledByUser;
        }

        /// <summary>
        /// Same "usual" default as BatchCreateInviteByEmailSyncRequest.EmailType.
        /// </summary>
        public string EmailInviteType { get; set; } = "usual";
        public Guid Id { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public InviteStatus Status { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public InviteType Type { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public UserExistenceStatus UserExistence { get; set; }
        public string Login { get; set; }
        public string Phone { get; set; }
        public string SenderConfigurationName { get; set; }
        public string BackUrl { get; set; }
        public string SsoAuthProviderId { get; set; }
        public Dictionary<string, string> InviteRequisites { get; set; }
        public UserConfiguration UserConfiguration { get; set; }
        public LinkBehavior LinkBehavior { get; set; }

        public DateTime CreationDate { get; set; }
        public DateTime ExpirationDate { get; set; }

        public string CreatedByService { get; set; }
        public string EditedByService { get; set; }
        public string CancelledByService { get; set; }
        public Guid CreatedByUser { get; set; }
        public Guid EditedByUser { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedByUser and EditedByUser; the copy constructor passes null
        /// through unchanged.
        /// </summary>
        public Guid? CancelledByUser { get; set; }
    }
}
