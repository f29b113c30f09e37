/*
 * One scope entry, pairing a scope type with a restriction type.
 */
namespace TelnoVik.Talk.ConferenceTools.Model;

public class TalkScope
{
    public TalkScopeType Type { get; set; }
    
    public TalkScopeRestrictionType RestrictionType { get; set; }

}
