// ReSharper disable once CheckNamespace
namespace KE.API.TransportObjects
{
    /// <summary>
    /// Three settable ExternUuidInAttribute references: the abonent, the user and the organization.
    /// </summary>
    public interface IExternAuoProvider
    {
        ExternUuidInAttribute Abonent { get; set; }
        ExternUuidInAttribute User { get; set; }
        ExternUuidInAttribute Organization { get; set; }
    }
}
