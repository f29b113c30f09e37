/*
 * Result of SIP number validation: a room name and a domain id.
 */
namespace TelnoVik.Talk.Client.Entities.Response
{
    public class EnsureSipNumberExistResponse
    {
        public string RoomName { get; set; }
        public string DomainId { get; set; }
    }
}
