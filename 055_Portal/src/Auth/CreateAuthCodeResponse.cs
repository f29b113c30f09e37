/*
 * Reply carrying the created auth code as a string.
 */
namespace Portal.Auth
{
    public class CreateAuthCodeResponse
    {
        public string Code { get; set; }
    }
}
