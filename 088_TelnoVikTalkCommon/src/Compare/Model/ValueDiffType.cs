/*
 * Kinds of value difference. Numbering starts at 1, so the default 0 is no member.
 */
namespace TelnoVik.Talk.Common.Compare.Model
{
    public enum ValueDiffType
    {
        Added = 1,
        Deleted = 2,
        Changed = 3
    }
}
