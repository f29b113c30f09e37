namespace TelnoVik.Talk.Api.Entities.UserRoles;

/// <summary>
/// The Talk product's answer to "api/product-info" (082's user roles client); no caller reads its fields yet.
/// </summary>
public class TalkProductInfo
{
}
