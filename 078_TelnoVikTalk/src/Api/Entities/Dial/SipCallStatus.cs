/*
 * Lists the states of a SIP call, each with the lowercase name it takes when serialized through
 * its EnumMember value.
 */
using System.Runtime.Serialization;

namespace TelnoVik.Talk.Api.Entities.Dial;

public enum SipCallStatus
{
    /// <summary>
    /// Unknown is zero, so an unset value reads as unknown.
    /// </summary>
    [EnumMember(Value = "unknown")]
    Unknown = 0,

    [EnumMember(Value = "caller")]
    Caller,

    [EnumMember(Value = "calling")]
    Calling,

    [EnumMember(Value = "called")]
    Called,

    [EnumMember(Value = "answered")]
    Answered,

    [EnumMember(Value = "rejected")]
    Rejected,

    [EnumMember(Value = "cancelled")]
    Cancelled,

    [EnumMember(Value = "missed")]
    Missed,

    /// <summary>
    /// Goes on the wire as "busy", not as its member name.
    /// </summary>
    [EnumMember(Value = "busy")]
    DoNotDisturb,

    [EnumMember(Value = "error")]
    Error
}
