/*
 * Request carrying only the Sid string from which an auth code is created.
 */
namespace Portal.Auth
{
    public class CreateAuthCodeRequest
    {
        public string Sid { get; set; }
    }
}
