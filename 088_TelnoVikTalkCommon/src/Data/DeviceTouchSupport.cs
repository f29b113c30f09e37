/*
 * Three-state touch capability, with Unknown as the zero default.
 */
namespace TelnoVik.Talk.Common.Data;

public enum DeviceTouchSupport
{
    Unknown = 0,
    Unavailable = 1,
    Available = 2,
}
