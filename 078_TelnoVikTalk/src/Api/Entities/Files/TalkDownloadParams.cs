/*
 * Request for a file download, selecting which image size to return.
 */
using TelnoVik.Talk.Web.Entities.Files;

namespace TelnoVik.Talk.Api.Entities.Files;

public class TalkDownloadParams
{
    public TalkImageSize Size { get; set; }
}
