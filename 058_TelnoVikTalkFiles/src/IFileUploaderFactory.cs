/*
 * Contract for picking the storage handler from a content type string.
 */
using TelnoVik.Talk.Files.Containers;

namespace TelnoVik.Talk.Files
{
    internal interface IFileUploaderFactory
    {
        IFileUploader Resolve(string contentType);
    }
}
