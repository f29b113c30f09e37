/*
 * Decrypt job request identified only by an input URI string.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class DecryptTaskRequest
    {
        public string InputUri { get; set; }
    }
}
