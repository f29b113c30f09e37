/*
 * Download options for images; Quality 0, the default, asks for the stored file unchanged.
 */
namespace TelnoVik.Talk.Files.Domain
{
    public class FileDownloadParams
    {
        public int Quality { get; set; }
    }
}
