/*
 * Removes letters, whitespace and listed punctuation from a SIP number. Digits and unlisted
 * characters such as "+" stay.
 */
using System.Text.RegularExpressions;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Helpers;

public class SipHelper
{
    /// <summary>
    /// The A-z range also covers the characters that sit between "Z" and "a", such as "[", "]" and
    /// "^".
    /// </summary>
    private static readonly Regex RemoveNonDigits = new Regex(@"[A-z&^\s\t;_:\-\(\)=!\$\?]", RegexOptions.Compiled);

    public static string SanitizeSipNumber(string sipNumber) => RemoveNonDigits.Replace(sipNumber, string.Empty);
}
