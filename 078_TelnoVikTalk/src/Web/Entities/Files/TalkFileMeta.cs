namespace TelnoVik.Talk.Web.Entities.Files;

/// <summary>
/// One uploaded file in an upload result. No caller reads its fields yet.
/// </summary>
public class TalkFileMeta
{
}
