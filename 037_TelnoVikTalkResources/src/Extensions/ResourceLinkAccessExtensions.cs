/*
 * Compares two link-access settings to tell whether the new one widens or narrows the scope,
 * treating scopes as ordered None < Domain < Global. A null old link counts as None, while a null
 * new link is never wider or narrower. Equal settings are neither wider nor narrower.
 */
using System;

using TelnoVik.Talk.Resources.LinkAccess;

namespace TelnoVik.Talk.Resources.Extensions
{
    public static class ResourceLinkAccessExtensions
    {
        public static bool ScopeWiderThan(this ResourceLinkAccess? newLink, ResourceLinkAccess? oldLink)
        {
            // Equality here is the record's value equality, so two links with the same scope
            // return false at once.
            if (newLink is null || oldLink == newLink)
                return false;
            // A missing old link is treated as no link access, so old null with new Domain counts
            // as wider.
            oldLink ??= new ResourceLinkAccess(ResourceLinkAccessScope.None);

            // Example: old Domain with new Global gives true, and old Global with anything gives
            // false.
            return oldLink.Scope switch
                   {
                       ResourceLinkAccessScope.None   => newLink.Scope != ResourceLinkAccessScope.None,
                       ResourceLinkAccessScope.Domain => newLink.Scope == ResourceLinkAccessScope.Global,
                       ResourceLinkAccessScope.Global => false,
                       _                              => throw new ArgumentOutOfRangeException(nameof(oldLink), oldLink.Scope, "Неизвестный тип ссылки"),
                   };
        }

        public static bool ScopeNarrowerThan(this ResourceLinkAccess? newLink, ResourceLinkAccess? oldLink)
        {
            if (newLink is null || oldLink == newLink)
                return false;
            oldLink ??= new ResourceLinkAccess(ResourceLinkAccessScope.None);

            // Example: old Global with new Domain gives true, and old None never narrows.
            return oldLink.Scope switch
                   {
                       ResourceLinkAccessScope.None   => false,
                       ResourceLinkAccessScope.Domain => newLink.Scope == ResourceLinkAccessScope.None,
                       ResourceLinkAccessScope.Global => newLink.Scope != ResourceLinkAccessScope.Global,
                       _                              => throw new ArgumentOutOfRangeException(nameof(oldLink), oldLink.Scope, "Неизвестный тип ссылки"),
                   };
        }
    }
}
