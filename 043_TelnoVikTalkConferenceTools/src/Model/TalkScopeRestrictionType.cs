/*
 * Access level for a scope, numbered from 1, so zero matches no member.
 */
namespace TelnoVik.Talk.ConferenceTools.Model;

public enum TalkScopeRestrictionType
{
    Read = 1,
    ReadWrite = 2,
}
