/*
 * Converts a decimal digit character to its value, so '7' gives 7; other characters are not
 * checked and give other numbers.
 */
namespace TelnoVik.LIT.DOM.Helpers
{
    using System;

    internal static class CharExtension
    {
        internal static int ToInt(this Char c)
        {
            return c - '0';
        }
    }
}
