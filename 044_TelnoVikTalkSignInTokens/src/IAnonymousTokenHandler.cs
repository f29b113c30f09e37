namespace TelnoVik.Talk.WebSockets.Authorization;

/// <summary>
/// Keeps an anonymous guest's sign-in token in step with the name the guest took. Called by the web
/// sockets' connection handler; the sign-in token service is the one that does it.
/// </summary>
public interface IAnonymousTokenHandler
{
    Task ChangeAnonymousName(string domainId, string signInToken, string newName);
}
