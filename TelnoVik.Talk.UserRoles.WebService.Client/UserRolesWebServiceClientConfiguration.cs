namespace TelnoVik.Talk.UserRoles.WebService.Client;

/// <summary>
/// Section "UserRolesWebServiceClient": where the service runs and the api key it is called with.
/// </summary>
public class UserRolesWebServiceClientConfiguration
{
    public Uri Url { get; set; }
    public string ApiKey { get; set; }
    public TimeSpan? Timeout { get; set; }
}
