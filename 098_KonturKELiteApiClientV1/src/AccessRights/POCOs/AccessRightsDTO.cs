/*
 * Body of the access rights response: the array of access levels granted.
 */
namespace Kontur.KELite.Api.Client.V1.AccessRights.POCOs
{
    public class AccessRightsDTO
    {
        public AccessLevel[] AccessRights { get; set; }
    }
}
