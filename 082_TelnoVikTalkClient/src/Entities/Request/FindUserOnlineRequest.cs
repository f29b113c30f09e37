/*
 * Single-field payload holding a number string.
 */
namespace TelnoVik.Talk.Client.Entities.Request
{
    public class FindUserOnlineRequest
    {
        public string Number { get; set; }
    }
}
