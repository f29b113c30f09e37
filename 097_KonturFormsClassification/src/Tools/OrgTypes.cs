using System;

namespace Kontur.FormsClassification.Tools
{
    /// <summary>
    /// Organization kinds; the bit string "rus priv frg bank" is read right to left into these flags.
    /// </summary>
    [Flags]
    public enum OrgTypes
    {
        None = 0,
        Russian = 1,
        Private = 2,
        Foreign = 4,
        Bank = 8
    }
}
