namespace TelnoVik.Talk.WebSockets.Authorization;

/// <summary>Keeps an anonymous guest's sign-in token in step with the name the guest took.</summary>
public interface IAnonymousTokenHandler
{
    Task ChangeAnonymousName(string domainId, string signInToken, string newName);
}
