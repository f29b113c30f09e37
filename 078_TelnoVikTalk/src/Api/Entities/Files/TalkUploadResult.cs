/*
 * Upload result listing file metadata; Files starts as an empty array, not null.
 */
using TelnoVik.Talk.Web.Entities.Files;

namespace TelnoVik.Talk.Api.Entities.Files;

public class TalkUploadResult
{
    public TalkFileMeta[] Files { get; set; } = [];
}
