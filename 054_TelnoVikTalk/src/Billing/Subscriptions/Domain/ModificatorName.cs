/*
 * Names the modificators accepted for a subscription and checks a name against them, ignoring
 * letter case.
 */
namespace TelnoVik.Talk.Billing.Subscriptions.Domain;

public static class ModificatorName
{
    public const string VideoTerminal = "videoterminal";
    public const string Sip = "sip";
    public const string Invites = "invites";    
    
    public static bool IsValid(string modificatorName)
    {
        // The name is lowercased before lookup, so "SIP" is valid; a null name throws.
        return AllModificatorNames.Contains(modificatorName.ToLowerInvariant());
    }

    private static readonly List<string> AllModificatorNames = new(){VideoTerminal, Sip, Invites};
}
