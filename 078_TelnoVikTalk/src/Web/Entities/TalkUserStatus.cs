/*
 * User presence states; InMeeting goes on the wire as "busy".
 */
using System.Runtime.Serialization;

namespace TelnoVik.Talk.Web.Entities;

public enum TalkUserStatus
{
    [EnumMember(Value = null)]
    Unknown = 0,

    [EnumMember(Value = "busy")]
    InMeeting,

    [EnumMember(Value = "dnd")]
    DoNotDisturb
}
