/*
 * Image sizes where each letter is an alias for the full name.
 */
namespace TelnoVik.Talk.Web.Entities.Files;

public enum TalkImageSize
{
    Default = 0,

    S = 256, Small = 256,

    M = 700, Medium = 700,

    L = 1600, Large = 1600
}
