/*
 * Groups file metadata records, and Files starts as an empty array rather than null.
 */
namespace TelnoVik.Talk.Web.Entities.Files;

public class TalkUploadResult
{
    public TalkFileMeta[] Files { get; set; } = [];
}
