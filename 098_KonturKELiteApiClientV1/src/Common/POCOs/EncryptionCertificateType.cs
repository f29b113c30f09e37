namespace Kontur.KELite.Api.Client.V1.Common.POCOs
{
    /// <summary>Whose certificate content is encrypted for.</summary>
    public enum EncryptionCertificateType
    {
        Organization,
        Admin,
        UserGroup,
        DirectorFromWarrant,
        Employee
    }
}
