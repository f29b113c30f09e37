/*
 * Describes a rejected code activation by its status, message, code and recipient, with kebab-case
 * names for both XML and data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

[XmlRoot("activate-code-result")]
[DataContract]
public class ActivateCodeResponse
{
    [XmlElement("code-status")]
    [DataMember(Name = "code-status")]
    public string ActivationCodeStatus { get; set; }

    [XmlElement("message")]
    [DataMember(Name = "message")]
    public string Message { get; set; }

    [XmlElement("code")]
    [DataMember(Name = "code")]
    public string Code { get; set; }

    /// <summary>
    /// RecipientId stays null when the response omits it.
    /// </summary>
    [XmlElement("recipient-id")]
    [DataMember(Name = "recipient-id")]
    public Guid? RecipientId { get; set; }
}
