/*
 * Contract for reading a multipart body of the given content type and passing its parts to an
 * IFileUploader.
 */
namespace TelnoVik.Talk.Common.Host.FormHandling;

public interface IMultipartRequestUploader
{
    Task UploadContent(IFileUploader fileUploader, Stream content, string contentType);
}
