/*
 * Contract every resource exposes: identity, domain, title, creation time and a per-user access
 * check.
 */
using System;

namespace TelnoVik.Talk.Resources;

public interface IResource
{
    string Key { get; }
    string DomainId { get; }
    string Title { get; }
    DateTime CreatedDate { get; }

    bool IsAccessibleToUser(string? userId);
}
