using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Portal.Requisites
{
    /// <summary>
    /// An entity that carries requisites (user, organization, group, representative).
    /// </summary>
    public interface IRequisitesEntity
    {
        Requisites Requisites { get; }
    }

    /// <summary>
    /// The requisite names that make up an entity of type T.
    /// </summary>
    internal interface IRequisiteNamesProvider<T>
    {
        IEnumerable<string> EnumerateBaseRequisites();

        IEnumerable<string> EnumerateAuxiliaryRequisites();
    }

    /// <summary>
    /// Names of the services whose per-service requisites are expanded for users.
    /// </summary>
    public interface IServiceNamesProvider
    {
        IEnumerable<string> GetServiceNames();
    }

    /// <summary>
    /// Level of a granted permission; a higher value grants more.
    /// </summary>
    public enum AccessLevel
    {
        None,
        ReadWrite
    }

    /// <summary>
    /// What to do with a requisite when two entities are merged.
    /// </summary>
    public enum ConflictRuleType
    {
        Merge,
        Replace,
        Retain
    }

    public enum PermissionObjectType
    {
        Organization,
        OrganizationsGroup,
        User,
        UsersGroup
    }

    public enum PermissionSubjectType
    {
        User,
        UsersInGroup
    }

    /// <summary>
    /// How permissions to delete are matched; no caller names a value.
    /// </summary>
    public enum PermissionSearchMode
    {
    }
}
