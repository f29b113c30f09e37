/*
 * Callback target fed uploaded file streams and text fields, with Completed to finish.
 */
namespace TelnoVik.Talk.Common.Host.FormHandling;

public interface IFileUploader
{
    Task Upload(string fileName, string contentType, Stream stream);
    void AddData(string key, string value);

    Task Completed();
}
