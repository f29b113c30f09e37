/// <summary>
/// Names the profile fields whose claim names can be reassigned through UpdateClaim.
/// </summary>
public enum OidcClaimType
{
    Name,
    Email,
    Picture,
    Key,
    FirstName,
    Surname,
    Patronymic,
    Login,
    ProfileUrl,
    Post,
    Phone,
    InnerPhone,
    TownPhone,
}
