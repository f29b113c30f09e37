namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain.Restrictions;

/// <summary>Base of the access restrictions an application or token carries (stored polymorphically).</summary>
public abstract class ApplicationAccessRestrictionBase
{
}
