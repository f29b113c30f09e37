/*
 * Request for creating email invites in a batch, where settings such as expiration, back URL,
 * sender configuration, link behavior and user configuration apply to the whole list of items, and
 * each item carries a login and its own requisites.
 */
using System;
using System.Collections.Generic;

namespace Portal.DataModel.Invites
{
    public class BatchCreateInviteByEmailSyncRequest
    {
        public BatchCreateInviteByEmailSyncRequest()
        {
            // UserConfiguration starts as an empty instance, not null, while LinkBehavior and
            // Items stay null until set.
            UserConfiguration = new UserConfiguration();
        }

        public string EmailType { get; set; } = "usual";
        public TimeSpan Expiration { get; set; }
        public string BackUrl { get; set; }
        public string SsoAuthProviderId { get; set; }

        public UserConfiguration UserConfiguration { get; set; }
        public LinkBehavior LinkBehavior { get; set; }
        public string SenderConfigurationName { get; set; }

        public string IpAddress { get; set; }

        public List<BatchCreateInviteByEmailSyncRequestItem> Items { get; set; }
    }

    public class BatchCreateInviteByEmailSyncRequestItem
    {
        public string Login { get; set; }
        public Dictionary<string, string> InviteRequisites { get; set; }
    }
}
