/*
 * Result of resolving a domain: its id, main URL and descriptive info.
 */
namespace TelnoVik.Talk.Api.Entities.Domain;

public class ResolveDomainResult
{
    public TalkDomainInfoBase? DomainInfo { get; set; }
    public string? DomainMainUrl { get; set; }
    public string? DomainId { get; set; }
}
