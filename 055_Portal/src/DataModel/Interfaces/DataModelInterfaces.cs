namespace Portal.DataModel
{
    /// <summary>
    /// A request that pages its results: Skip items are passed over, at most Take are returned.
    /// </summary>
    public interface IPaginationRequest
    {
        int Skip { get; }

        int Take { get; }
    }

    /// <summary>
    /// An access check request of Cerberus.
    /// </summary>
    public interface ICheckRequest
    {
    }

    /// <summary>
    /// Who receives permissions: a principal or a role.
    /// </summary>
    public interface IPermittee
    {
    }

    /// <summary>
    /// The identity a check is made for.
    /// </summary>
    public interface ISubjectIdentity
    {
        IdentityType Type { get; }
    }

    /// <summary>
    /// Kind of the Cerberus side of an integration (CerberusV2 and CerberusV2_2).
    /// </summary>
    public enum CerberusTargetType
    {
        Object,
        Role
    }

    /// <summary>
    /// Kind of the outside side of an integration (CerberusV2 and CerberusV2_2).
    /// </summary>
    public enum ExternalTargetType
    {
        PandoraResource
    }
}
