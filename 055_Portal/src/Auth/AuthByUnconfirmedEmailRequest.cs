/*
 * Sign-in data for an unconfirmed email: user, channel, template and template variables. IpAddress
 * has JsonIgnore, so it is not serialized into the JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.Auth
{
    public class AuthByUnconfirmedEmailRequest
    {
        public string Email { get; set; }

        public Guid UserId { get; set; }
        public string ChannelId { get; set; }
        public string TemplateId { get; set; }
        public Dictionary<string, object> SpamTemplateVariables { get; set; }

        [JsonIgnore]
        public string IpAddress { get; set; }
    }
}
