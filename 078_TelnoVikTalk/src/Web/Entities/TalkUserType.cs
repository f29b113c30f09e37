/*
 * User kinds with lowercase serialized names; Normal is zero, the default.
 */
using System.Runtime.Serialization;

namespace TelnoVik.Talk.Web.Entities;

public enum TalkUserType
{
    [EnumMember(Value = "normal")]
    Normal = 0,

    [EnumMember(Value = "kiosk")]
    Kiosk,
}
