namespace Portal.DataModel.Cerberus
{
    /// <summary>
    /// Kind of a Cerberus principal; sent in queries as its lower-case name ("user", "usersgroup").
    /// </summary>
    public enum PrincipalType
    {
        User,
        UsersGroup,
        Application,
        KonturEmployee,
        Partner,
        ServiceCenter,
        PandoraUser,
        PandoraRole,
        PandoraApplication
    }

    /// <summary>
    /// Kind of a role (RoleTypeInfo.Type).
    /// </summary>
    public enum RolesType
    {
        Role,
        Restriction,
        List
    }

    /// <summary>
    /// Kind of a constraint set on a service.
    /// </summary>
    public enum ConstraintType
    {
        AuthMode,
        AuthenticationMode,
        IpAddress
    }

    /// <summary>
    /// What a constraint applies to.
    /// </summary>
    public enum ConstraintTargetType
    {
        Service
    }

    /// <summary>
    /// Authentication modes a Cerberus constraint allows; no caller names a value.
    /// </summary>
    public enum CerberusAuthModes
    {
    }

    /// <summary>
    /// How a service checks access; no caller names a value.
    /// </summary>
    public enum CheckAccessModes
    {
    }

    /// <summary>
    /// Principal types a service accepts; no caller names a value.
    /// </summary>
    public enum ServicePrincipalTypeRestrictions
    {
    }

    /// <summary>
    /// What permissions are set on: an object by name or the whole service.
    /// </summary>
    public interface IPermissionTarget
    {
    }

    /// <summary>
    /// Constraints found for the checked objects (AuthObjectsConstraints).
    /// </summary>
    public interface IObjectsConstraints
    {
    }

    /// <summary>
    /// A request that names an operation.
    /// </summary>
    public interface IOperationNameRequest
    {
        string OperationName { get; }
    }

    /// <summary>
    /// A request that carries an operation's description.
    /// </summary>
    public interface IOperationRequest
    {
        Entities.OperationInfo Operation { get; }
    }
}
