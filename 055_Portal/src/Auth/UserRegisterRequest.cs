/*
 * Gathers the data for a user registration in one object: login, password, requisites, email
 * template, sender, reply and subject fields, spam channel and template, client IP, user id, Sid
 * and link lifetime. Every argument except login defaults to null, and the constructor copies all
 * of them without checks. Most properties carry Body-location attributes whose uriPattern gives
 * the body name, while EmailTemplate, From, Reply and Subject have none. ToJson turns the whole
 * object into JSON.
 */
using System;
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.RequestBuilding;
using Portal.Requisites;

namespace Portal.Auth
{
    public class UserRegisterRequest
    {
        public UserRegisterRequest(
            string login,
            string password = null,
            Requisites.Requisites requisites = null,
            string emailTemplate = null,
            string from = null,
            string reply = null,
            string subject = null,
            string ipAddress = null,
            Guid? userId = null,
            string spamChannelId = null,
            string spamTemplateId = null,
            Dictionary<string, object> spamTemplateVariables = null,
            string sid = null,
            TimeSpan? linkTTL = null)
        {
            // Login is stored as passed too, so a null or empty login survives until ToJson.
            Login = login;
            Password = password;
            Requisites = requisites;
            EmailTemplate = emailTemplate;
            From = from;
            Reply = reply;
            Subject = subject;
            IpAddress = ipAddress;
            UserId = userId;
            // The spamChannelId argument lands in ChannelId. This is the only place where a
            // parameter and its property are named differently.
            ChannelId = spamChannelId;
            SpamTemplateId = spamTemplateId;
            SpamTemplateVariables = spamTemplateVariables;
            Sid = sid;
            LinkTTL = linkTTL;
        }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "login", isRequired: false)]
        public string Login { get; }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "password", isRequired: false)]
        public string Password { get; }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "requisites", isRequired: false)]
        public Requisites.Requisites Requisites { get; }

        public string EmailTemplate { get; }
        /// <summary>
        /// From, ChannelId, LinkTTL, SpamTemplateId, SpamTemplateVariables, Sid, Reply and Subject
        /// have public setters and can change after construction. Login, Password, Requisites,
        /// EmailTemplate, IpAddress and UserId are get-only.
        /// </summary>
        public string From { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "channelId", isRequired: false)]
        public string ChannelId { get; set; }
        
        /// <summary>
        /// Nullable, so an unset link lifetime stays null; for example, new
        /// UserRegisterRequest("login") leaves both LinkTTL and UserId null.
        /// </summary>
        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "linkTTL", isRequired: false)]
        public TimeSpan? LinkTTL { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "spamTemplateId", isRequired: false)]
        public string SpamTemplateId { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "spamTemplateVariables", isRequired: false)]
        public Dictionary<string, object> SpamTemplateVariables { get; set; }
        
        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "sid", isRequired: false)]
        public string Sid { get; set; }
        public string Reply { get; set; }
        public string Subject { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "ipAddress", isRequired: false)]
        public string IpAddress { get; }

        [RequestParameterProperties(RequestVariableLocation.Body, uriPattern: "userId", isRequired: false)]
        public Guid? UserId { get; }

        public string ToJson()
        {
            // Builds a new serializer on every call, where UserRegisterTrustedRequest uses the
            // shared JsonSerializer.Instance. The two false flags are passed unchanged.
            return new JsonSerializer(false, false).Serialize(this);
        }
    }
}
